// Stands in for Android and the Xamarin.Forms platform: the user's touches and the device's inputs,
// typed as commands ("tap 3", "type user driver1", "back", "scan 12345", "push ...", ...), done to the app
// the way the platform's renderers and device services would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.FilePicker;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace TransApp.Host
{
    public sealed class Commands
    {
        public const string Help = "tap <id> | type <id> <text> | pick <id> <text|index|date> | toggle <id> | back | answer <button> | " +
            "photo [file] | file [path] | scan <code> | sign <x,y x,y ...> | locate <lat> <lon> | offline | online | " +
            "push <messageId> <navprops JSON> <title>|<text> | tappush <messageId> | quit";

        private readonly Screen _screen;
        private readonly Push _push;

        public Commands(Screen screen)
        {
            _screen = screen;
            _push = new Push(screen);
        }

        /// <summary>Carries out one command line on the UI thread; a HostException says why it can't.</summary>
        public void Run(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0] : "";
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            string Id() => arg.Split(' ')[0];
            string Rest() => arg.Contains(' ') ? arg.Substring(arg.IndexOf(' ') + 1) : "";
            switch (verb)
            {
                case "":
                    break;
                case "tap":
                    Tap(_screen[arg]);
                    break;
                case "type":
                    Type(_screen[Id()], Rest());
                    break;
                case "pick":
                    Pick(_screen[Id()], Rest());
                    break;
                case "toggle":
                    Toggle(_screen[arg]);
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    Answer(arg);
                    break;
                case "photo":
                    CrossMedia.NextPhoto = arg.Length > 0 ? File.ReadAllBytes(arg) : null;
                    break;
                case "file":
                    CrossFilePicker.NextFilePath = arg.Length > 0 ? Path.GetFullPath(arg) : null;
                    break;
                case "scan":
                    var scanner = _screen.Front as ZXingScannerPage ?? throw new HostException("No scanner is open.");
                    // Every scan is reported as a QR_CODE with no raw bytes or points, whatever
                    // the code, whereas a real scanner reports the format it actually read; code
                    // that checks the result's format always sees QR_CODE here.
                    if (!scanner.RaiseScanResult(new Result(arg, null, null, BarcodeFormat.QR_CODE)))
                    {
                        throw new HostException("The scanner takes no code now.");
                    }
                    break;
                case "sign":
                    var pad = _screen.Shown.OfType<SignaturePadView>().FirstOrDefault() ?? throw new HostException("No signature pad on the screen.");
                    pad.Strokes = new[] { arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(ParsePoint).ToList() };
                    break;
                case "locate":
                    var at = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                    Geolocation.Current = new Placemark { Location = new Location(at[0], at[1]) };
                    break;
                case "offline":
                    Connectivity.NetworkAccess = NetworkAccess.None;
                    break;
                case "online":
                    Connectivity.NetworkAccess = NetworkAccess.Internet;
                    break;
                case "push":
                    var data = Rest().Split(' ', 2);
                    var words = (data.Length > 1 ? data[1] : "").Split('|', 2);
                    _push.Receive(Id(), data[0], words[0].Trim(), words.Length > 1 ? words[1].Trim() : "");
                    break;
                case "tappush":
                    _push.Tap(arg);
                    break;
                default:
                    throw new HostException("Commands: " + Help);
            }
        }

        /// <summary>A touch lands on the element and goes up to the first one that takes it.</summary>
        private void Tap(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    throw new HostException("It is disabled.");
                }
                switch (e)
                {
                    case Button button:
                        button.SendPressed();
                        button.SendReleased();
                        button.SendClicked();
                        return;
                    case ImageButton imageButton:
                        imageButton.SendPressed();
                        imageButton.SendReleased();
                        imageButton.SendClicked();
                        return;
                    case Switch _:
                    case CheckBox _:
                    case RadioButton _:
                        Toggle(e);
                        return;
                }
                if (Screen.IsTappable(e))
                {
                    foreach (var gesture in ((View)e).GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        gesture.SendTapped((View)e);
                    }
                    return;
                }
                var row = _screen.RowTap(e);
                if (row != null)
                {
                    row();
                    return;
                }
            }
            throw new HostException("Nothing happens on a tap there.");
        }

        private static void Type(Element element, string text)
        {
            var input = element as InputView ?? throw new HostException("Not a text field.");
            if (!input.IsEnabled || input.IsReadOnly)
            {
                throw new HostException("The field takes no text.");
            }
            Focus(input, true);
            // The whole text arrives in one assignment, so TextChanged fires once with the final
            // value, whereas a phone keyboard changes the text key by key and fires it for each
            // character.
            input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
            (input as SearchBar)?.OnSearchButtonPressed();
            Focus(input, false);
        }

        private static void Pick(Element element, string choice)
        {
            var visual = element as VisualElement ?? throw new HostException("Not a picker.");
            Focus(visual, true);
            switch (element)
            {
                case Picker picker:
                    int index = picker.Items.ToList().FindIndex(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase));
                    // When no item's text matches (ignoring case), a number is taken as the item
                    // index, which the phone's picker dialog does not offer: "pick status 2"
                    // selects the third item unless some item is itself named "2".
                    index = index < 0 && int.TryParse(choice, out var number) ? number : index;
                    picker.SelectedIndex = index >= 0 && index < picker.Items.Count ? index : throw new HostException("No such item.");
                    break;
                case DatePicker datePicker:
                    var date = DateTime.Parse(choice, CultureInfo.InvariantCulture);
                    datePicker.Date = date >= datePicker.MinimumDate && date <= datePicker.MaximumDate ? date : throw new HostException("Out of the date range.");
                    break;
                case TimePicker timePicker:
                    timePicker.Time = TimeSpan.Parse(choice, CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new HostException("Not a picker.");
            }
            Focus(visual, false);
        }

        private static void Toggle(Element element)
        {
            switch (element)
            {
                case Switch toggle when toggle.IsEnabled:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case CheckBox check when check.IsEnabled:
                    check.IsChecked = !check.IsChecked;
                    break;
                case RadioButton radio when radio.IsEnabled:
                    radio.IsChecked = true;
                    break;
                default:
                    throw new HostException("Nothing to toggle there.");
            }
        }

        /// <summary>
        /// Android's back key: it cancels a dialog, else the top popup gets it (and closes unless it
        /// keeps it), else the top modal page or the main page (a NavigationPage pops).
        /// </summary>
        private void Back()
        {
            if (_screen.Dialog != null)
            {
                Answer(null);
                return;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                {
                    PopupNavigation.Instance.PopAsync();
                }
                return;
            }
            var main = Application.Current.MainPage;
            if (!(main.Navigation.ModalStack.LastOrDefault() ?? main).SendBackButtonPressed())
            {
                _screen.Note("The app would close here (back on its first page); it stays open on the host.");
            }
        }

        /// <summary>Answers the alert or action sheet with one of its buttons (null: cancelled).</summary>
        private void Answer(string button)
        {
            bool Is(string text) => button != null && string.Equals(text, button, StringComparison.OrdinalIgnoreCase);
            switch (_screen.Dialog)
            {
                case AlertArguments alert when button == null || Is(alert.Accept) || Is(alert.Cancel):
                    _screen.CloseDialog(alert);
                    alert.SetResult(Is(alert.Accept));
                    break;
                case ActionSheetArguments sheet when button == null || sheet.Buttons.Append(sheet.Cancel).Append(sheet.Destruction).Any(Is):
                    _screen.CloseDialog(sheet);
                    sheet.SetResult(button == null ? null : sheet.Buttons.Append(sheet.Cancel).Append(sheet.Destruction).First(Is));
                    break;
                case null:
                    throw new HostException("No alert is open.");
                default:
                    throw new HostException("The alert has no button " + button + ".");
            }
        }

        private static void Focus(VisualElement element, bool focused) => element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        private static Point ParsePoint(string text)
        {
            var xy = text.Split(',');
            return new Point(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
        }
    }
}
