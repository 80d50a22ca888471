// Stands in for Android and the Xamarin.Forms platform: what the phone's screen shows, as text. It
// shows the app's alerts and action sheets, raises the Appearing/Disappearing events that renderers
// raise, and gives each element shown a short id for the commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using ActionSheetArguments = Xamarin.Forms.Internals.ActionSheetArguments;
using AlertArguments = Xamarin.Forms.Internals.AlertArguments;

namespace TransApp.Host
{
    public sealed class Screen
    {
        private readonly List<object> _dialogs = new List<object>();
        private readonly Dictionary<string, Element> _ids = new Dictionary<string, Element>();
        private readonly Dictionary<Element, Action> _rowTaps = new Dictionary<Element, Action>();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private readonly ConditionalWeakTable<ListView, HashSet<object>> _appeared = new ConditionalWeakTable<ListView, HashSet<object>>();
        private readonly List<string> _notes = new List<string>();
        private int _notesRendered;
        private readonly ConditionalWeakTable<WebView, string> _loaded = new ConditionalWeakTable<WebView, string>();
        private List<Page> _shown = new List<Page>();
        private int _browserSeen, _launcherSeen;
        private StringBuilder _text;
        private int _next;

        public Screen()
        {
            // Page.DisplayAlert / DisplayActionSheet send these to the platform, which shows a dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => _dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (page, args) => _dialogs.Add(args));
        }

        /// <summary>The alert or action sheet shown, or null.</summary>
        public object Dialog => _dialogs.LastOrDefault();

        /// <summary>The page shown at the front: the top modal page or the main page, down to its current page.</summary>
        public Page Front => Chain().LastOrDefault();

        public Element this[string id] => _ids.TryGetValue(id, out var element) ? element : throw new HostException("No element " + id + " on the screen.");

        public IEnumerable<Element> Shown => _ids.Values;

        /// <summary>A line to show under the next screen (a toast, a host message).</summary>
        public void Note(string text)
        {
            lock (_notes)
            {
                _notes.Add(text);
            }
        }

        public void CloseDialog(object dialog) => _dialogs.Remove(dialog);

        /// <summary>
        /// Runs when the app's work pauses: the pages shown become platform-enabled (so their alerts go
        /// out) and get Appearing, the ones no longer shown get Disappearing.
        /// </summary>
        public void Update()
        {
            var app = Application.Current;
            if (app?.MainPage == null)
            {
                return;
            }
            var shown = Chain();
            foreach (var page in app.MainPage.Navigation.ModalStack.Prepend(app.MainPage).Concat(PopupNavigation.Instance.PopupStack).SelectMany(Pages))
            {
                page.IsPlatformEnabled = true;
            }
            var gone = _shown.Except(shown).Reverse().ToList();
            _shown = shown;
            gone.ForEach(page => page.SendDisappearing());
            shown.ForEach(page => page.SendAppearing());
            shown.SelectMany(Descendants).OfType<WebView>().ToList().ForEach(Load);
        }

        /// <summary>As a web view's renderer does: Navigated once the page at its address has loaded.</summary>
        private void Load(WebView web)
        {
            var url = (web.Source as UrlWebViewSource)?.Url;
            if (url != null && !(_loaded.TryGetValue(web, out var done) && done == url))
            {
                _loaded.AddOrUpdate(web, url);
                // A navigation succeeds here as soon as the view's URL differs from the last one
                // handled, without fetching anything and with no Navigating event first; an
                // Android WebView renderer raises Navigating, loads the page and can report a
                // failure in Navigated.
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
            }
        }

        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(Descendants).Prepend(element);

        public string Render()
        {
            _text = new StringBuilder();
            _ids.Clear();
            _rowTaps.Clear();
            _next = 1;
            switch (Dialog)
            {
                case AlertArguments alert:
                    _text.AppendLine("== alert: " + alert.Title + " ==").AppendLine(alert.Message);
                    _text.AppendLine("answers: " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)));
                    break;
                case ActionSheetArguments sheet:
                    _text.AppendLine("== action sheet: " + sheet.Title + " ==");
                    _text.AppendLine("answers: " + string.Join(" | ", sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel).Where(b => b != null)));
                    break;
                default:
                    var page = (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Front;
                    if (page != null)
                    {
                        _text.AppendLine("== " + (PopupNavigation.Instance.PopupStack.Count > 0 ? "popup: " : "") + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + (page.IsBusy ? " (busy)" : "") + " ==");
                        Walk(page, 0);
                        // The navigation bar's own view, which Android shows in the toolbar (after the page, so the page's numbers stay).
                        if (NavigationPage.GetTitleView(page) is View bar && NavigationPage.GetHasNavigationBar(page) && page.Parent is NavigationPage)
                        {
                            Walk(bar, 0);
                        }
                    }
                    break;
            }
            lock (Browser.OpenedUris)
            {
                Browser.OpenedUris.Skip(_browserSeen).ToList().ForEach(uri => Note("browser opens " + uri));
                _browserSeen = Browser.OpenedUris.Count;
            }
            lock (Launcher.OpenedUris)
            {
                Launcher.OpenedUris.Skip(_launcherSeen).ToList().ForEach(uri => Note("opens " + uri));
                _launcherSeen = Launcher.OpenedUris.Count;
            }
            lock (_notes)
            {
                _notes.ForEach(note => _text.AppendLine("* " + note));
                _notesRendered = _notes.Count;
            }
            return _text.ToString();
        }

        /// <summary>The screen last rendered was printed: its notes are done (a render thrown away keeps them for the next).</summary>
        public void Printed()
        {
            lock (_notes)
            {
                _notes.RemoveRange(0, _notesRendered);
                _notesRendered = 0;
            }
        }

        /// <summary>What tapping the element does, if it is a list row; else null.</summary>
        public Action RowTap(Element element) => _rowTaps.TryGetValue(element, out var tap) ? tap : null;

        public static bool IsTappable(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static IEnumerable<Page> Pages(Page page) =>
            ((IElementController)page).LogicalChildren.OfType<Page>().SelectMany(Pages).Prepend(page);

        /// <summary>The top modal page or the main page, and its current page down to the one in front.</summary>
        private static List<Page> Chain()
        {
            var chain = new List<Page>();
            var main = Application.Current?.MainPage;
            for (var page = main?.Navigation.ModalStack.LastOrDefault() ?? main; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                chain.Add(page);
            }
            return chain;
        }

        private void Walk(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var line = Describe(element) ?? (IsTappable(element) ? "tappable" : null) ?? Icon(element);
            if (line != null)
            {
                Add(element, depth++, line);
            }
            switch (element)
            {
                case ListView list:
                    WalkList(list, depth);
                    return;
                case ItemsView items:
                    WalkItems(items, depth);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, depth);
            }
        }

        private void WalkList(ListView list, int depth)
        {
            if (list.Header is View header)
            {
                Walk(header, depth);
            }
            var appeared = _appeared.GetOrCreateValue(list);
            var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int g = 0; g < (list.IsGroupingEnabled ? groups.Count : 1); g++)
            {
                var rows = list.IsGroupingEnabled ? groups.GetGroup(g) : groups;
                if (list.IsGroupingEnabled)
                {
                    WalkCell(rows.HeaderContent, "group", depth, null);
                }
                for (int i = 0; i < rows.Count; i++)
                {
                    int group = g, index = i;
                    var cell = rows[i];
                    WalkCell(cell, "row", depth, () => list.NotifyRowTapped(group, index, cell));
                    if (cell.BindingContext != null && appeared.Add(cell.BindingContext))
                    {
                        // Every row of the list counts as on screen, because nothing scrolls here,
                        // and each bound item raises ItemAppearing only the first time this list
                        // meets it; a ListView on Android raises it as rows scroll into view, and
                        // again when they come back.
                        list.SendCellAppearing(cell);
                    }
                }
            }
        }

        private void WalkCell(Cell cell, string kind, int depth, Action tap)
        {
            if (tap != null)
            {
                _rowTaps[cell] = tap;
            }
            switch (cell)
            {
                case ViewCell viewCell:
                    Add(cell, depth, kind);
                    if (viewCell.View != null)
                    {
                        Walk(viewCell.View, depth + 1);
                    }
                    break;
                case TextCell textCell:
                    Add(cell, depth, kind + ": " + string.Join(" / ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))));
                    break;
                case null:
                    break;
                default:
                    Add(cell, depth, kind + ": " + cell.BindingContext);
                    break;
            }
        }

        /// <summary>
        /// A CollectionView's rows, made from its ItemTemplate the way the platform makes them (kept per
        /// item, as logical children of the view).
        /// </summary>
        private void WalkItems(ItemsView items, int depth)
        {
            var views = _itemViews.GetOrCreateValue(items);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0 && items.EmptyView != null)
            {
                if (items.EmptyView is View empty)
                {
                    Walk(empty, depth);
                }
                else
                {
                    Add(items, depth, "empty: " + items.EmptyView);
                }
            }
            foreach (var item in source)
            {
                // A view made for an item is kept for that item as long as the list lives, and
                // every item gets one at once; Android's RecyclerView makes views only for the
                // rows in view and reuses them for other items as the list scrolls.
                if (!views.TryGetValue(item, out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    items.AddLogicalChild(view);
                    views[item] = view;
                }
                if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    _rowTaps[view] = () => Select(selectable, item);
                }
                Add(view, depth, "row" + (IsSelected(items, item) ? " (selected)" : ""));
                Walk(view, depth + 1);
            }
        }

        private static void Select(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Single)
            {
                view.SelectedItem = item;
            }
            else if (!view.SelectedItems.Remove(item))
            {
                view.SelectedItems.Add(item);
            }
        }

        private static bool IsSelected(ItemsView view, object item) =>
            view is SelectableItemsView s && (Equals(s.SelectedItem, item) || (s.SelectedItems?.Contains(item) ?? false));

        private void Add(Element element, int depth, string line)
        {
            // A number already taken (a numeric AutomationId, like a stop's id) is skipped.
            var id = element.AutomationId;
            while (string.IsNullOrEmpty(id) || _ids.ContainsKey(id))
            {
                id = (_next++).ToString();
            }
            _ids[id] = element;
            var off = element is VisualElement visual && !visual.IsEnabled ? " (off)" : "";
            _text.Append(' ', depth * 2).Append('[').Append(id).Append("] ").Append(line).AppendLine(off);
        }

        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    return string.IsNullOrEmpty(text) && !IsTappable(label) ? null : "label: " + text;
                case Entry entry:
                    return "entry \"" + entry.Placeholder + "\": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text);
                case InputView input:
                    return input.GetType().Name.ToLowerInvariant() + ": " + input.Text;
                case Button button:
                    return "button: " + button.Text;
                case ImageButton imageButton:
                    return "image button: " + Source(imageButton.Source);
                case Switch toggle:
                    return "switch: " + (toggle.IsToggled ? "on" : "off");
                case CheckBox check:
                    return "checkbox: " + (check.IsChecked ? "on" : "off");
                case RadioButton radio:
                    return "radio: " + radio.Content + (radio.IsChecked ? " (on)" : "");
                case Picker picker:
                    return "picker \"" + picker.Title + "\": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "") + " [" + string.Join(" | ", picker.Items) + "]";
                case DatePicker date:
                    return "date: " + date.Date.ToString("yyyy-MM-dd");
                case TimePicker time:
                    return "time: " + time.Time.ToString(@"hh\:mm");
                case ActivityIndicator busy:
                    return busy.IsRunning ? "busy" : null;
                case SignaturePadView pad:
                    return "signature pad: " + pad.Strokes.Count() + " strokes";
                case Xamarin.Forms.Maps.Map map:
                    return "map: " + string.Join(" | ", map.Pins.Select(pin => pin.Label));
                case WebView web:
                    return "web: " + (web.Source as UrlWebViewSource)?.Url;
                case Image image:
                    return IsTappable(image) ? "image: " + Source(image.Source) : null;
                case CachedImage cached:
                    return IsTappable(cached) ? "image: " + Source(cached.Source) : null;
                default:
                    return null;
            }
        }

        /// <summary>An image that the app names by an AutomationId of its own (a status icon), shown once.</summary>
        private string Icon(Element element) =>
            element is Image || element is CachedImage ? (string.IsNullOrEmpty(element.AutomationId) || _ids.ContainsKey(element.AutomationId) ? null
                : "image: " + Source(element is Image image ? image.Source : ((CachedImage)element).Source)) : null;

        private static string Source(ImageSource source) =>
            (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString() ?? (source as EmbeddedResourceImageSource)?.Uri?.OriginalString ?? source?.GetType().Name;
    }

    /// <summary>A command the screen can't carry out; the host says why and goes on.</summary>
    public sealed class HostException : Exception
    {
        public HostException(string message) : base(message)
        {
        }
    }
}
