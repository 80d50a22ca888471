/*
 * Declares the bindable properties of the app bar: icon sources, commands, action items, overflow
 * menus, colours, titles, alignments, font sizes and font attributes. Each CLR property only reads
 * or writes its BindableProperty, so values set from XAML, bindings or code all go through the
 * same store and the same change callbacks. Three properties have callbacks. Enabling the back
 * button or setting its icon copies BackButtonIconSource into StartIconSource. Assigning
 * OverFlowMenus shows popupView only when the collection has items.
 */
using System.Linq;
using System.Windows.Input;
using LorleVo.Components.ImageComponent;
using LorleVo.Components.PopupMenuButton;
using LorleVo.Enums;
using LorleVo.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using MenuItem = LorleVo.Components.PopupMenuButton.MenuItem;

namespace LorleVo.Components.AppBarControl
{
        public partial class AppBarComponent : BaseBYContentView
        {
                /// <summary>
                /// Image at the start of the bar. The back button callbacks overwrite it with
                /// BackButtonIconSource, so a value set earlier is replaced once the back button is
                /// enabled.
                /// </summary>
                public ImageSource StartIconSource
                {
                        get => (ImageSource)GetValue(StartIconSourceProperty);
                        set => SetValue(StartIconSourceProperty, value);
                }
                /// <summary>
                /// Image for the profile picture; like the start icon, its binding mode defaults to
                /// TwoWay.
                /// </summary>
                public ImageSource ProfilePictureSource
                {
                        get => (ImageSource)GetValue(ProfilePictureSourceProperty);
                        set => SetValue(ProfilePictureSourceProperty, value);
                }

                /// <summary>
                /// Null by default; the property only stores the command and runs nothing itself.
                /// </summary>
                public ICommand ProfilePicClickCommand
                {
                        get => (ICommand)GetValue(ProfilePicClickCommandProperty);
                        set => SetValue(ProfilePicClickCommandProperty, value);
                }

                /// <summary>
                /// Paired by name with StartIconCommandParameter below; null unless set.
                /// </summary>
                public ICommand StartIconCommand
                {
                        get => (ICommand)GetValue(StartIconCommandProperty);
                        set => SetValue(StartIconCommandProperty, value);
                }

                /// <summary>
                /// Stored separately from StartIconCommand and null unless set.
                /// </summary>
                public object StartIconCommandParameter
                {
                        get => GetValue(StartIconCommandParameterProperty);
                        set => SetValue(StartIconCommandParameterProperty, value);
                }

                /// <summary>
                /// Null by default, like every command property on the bar.
                /// </summary>
                public ICommand BackButtonTapCommand
                {
                        get => (ICommand)GetValue(BackButtonTapCommandProperty);
                        set => SetValue(BackButtonTapCommandProperty, value);
                }

                /// <summary>
                /// False by default; setting it to true copies the current BackButtonIconSource
                /// into StartIconSource at that moment.
                /// </summary>
                public bool IsBackButtonEnabled
                {
                        get => (bool)GetValue(IsBackButtonEnabledProperty);
                        set => SetValue(IsBackButtonEnabledProperty, value);
                }

                /// <summary>
                /// Null by default; its callback copies each new non-null icon to StartIconSource
                /// while the back button is enabled.
                /// </summary>
                public ImageSource BackButtonIconSource
                {
                        get => (ImageSource)GetValue(BackButtonIconSourceProperty);
                        set => SetValue(BackButtonIconSourceProperty, value);
                }

                /// <summary>
                /// Null by default, so an ObservableCollection must be assigned before items can be
                /// added through this property.
                /// </summary>
                public ObservableCollection<AppBarActionItem> ActionItems
                {
                        get => (ObservableCollection<AppBarActionItem>)GetValue(ActionItemsProperty);
                        set => SetValue(ActionItemsProperty, value);
                }

                /// <summary>
                /// Only assigning a new collection runs the visibility check; adding or removing
                /// items in the same collection later does not change popupView.
                /// </summary>
                public ObservableCollection<MenuItem> OverFlowMenus
                {
                        get => (ObservableCollection<MenuItem>)GetValue(OverFlowMenusProperty);
                        set => SetValue(OverFlowMenusProperty, value);
                }

                /// <summary>
                /// Null by default and separate from ActionItemSelectedCommand.
                /// </summary>
                public ICommand OverFlowMenuSelectedCommand
                {
                        get => (ICommand)GetValue(OverFlowMenuSelectedCommandProperty);
                        set => SetValue(OverFlowMenuSelectedCommandProperty, value);
                }

                public ICommand ActionItemSelectedCommand
                {
                        get => (ICommand)GetValue(ActionItemSelectedCommandProperty);
                        set => SetValue(ActionItemSelectedCommandProperty, value);
                }

                /// <summary>
                /// Also colours the icon label and image of each action item, which bind to it
                /// through appBar.
                /// </summary>
                public Color TitleColor
                {
                        get => (Color)GetValue(TitleColorProperty);
                        set => SetValue(TitleColorProperty, value);
                }

                /// <summary>
                /// Defaults to the same theme colour as TitleColor but is set independently of it.
                /// </summary>
                public Color SecondaryTitleColor
                {
                        get => (Color)GetValue(SecondaryTitleColorProperty);
                        set => SetValue(SecondaryTitleColorProperty, value);
                }

                /// <summary>
                /// Defaults to the theme's PrimaryColor, read once when the static fields
                /// initialize.
                /// </summary>
                public Color BarBackgroundColor
                {
                        get => (Color)GetValue(BarBackgroundColorProperty);
                        set => SetValue(BarBackgroundColorProperty, value);
                }

                /// <summary>
                /// An empty string by default rather than null.
                /// </summary>
                public string Title
                {
                        get => (string)GetValue(TitleProperty);
                        set => SetValue(TitleProperty, value);
                }

                /// <summary>
                /// Empty by default; its colour, alignment, size and attributes each have their own
                /// Secondary property.
                /// </summary>
                public string SecondaryTitle
                {
                        get => (string)GetValue(SecondaryTitleProperty);
                        set => SetValue(SecondaryTitleProperty, value);
                }

                /// <summary>
                /// Start by default; SecondaryTitleHorizontalTextAlignment has its own value, which
                /// is also Start.
                /// </summary>
                public TextAlignment HorizontalTextAlignment
                {
                        get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
                        set => SetValue(HorizontalTextAlignmentProperty, value);
                }

                public TextAlignment SecondaryTitleHorizontalTextAlignment
                {
                        get => (TextAlignment)GetValue(SecondaryTitleHorizontalTextAlignmentProperty);
                        set => SetValue(SecondaryTitleHorizontalTextAlignmentProperty, value);
                }

                /// <summary>
                /// 18 by default; the secondary title defaults to 14.
                /// </summary>
                public double TitleFontSize
                {
                        get => (double)GetValue(TitleFontSizeProperty);
                        set => SetValue(TitleFontSizeProperty, value);
                }

                /// <summary>
                /// 14 by default, four points below TitleFontSize's 18.
                /// </summary>
                public double SecondaryTitleFontSize
                {
                        get => (double)GetValue(SecondaryTitleFontSizeProperty);
                        set => SetValue(SecondaryTitleFontSizeProperty, value);
                }

                /// <summary>
                /// Bold by default, while the secondary title defaults to None.
                /// </summary>
                public FontAttributes FontAttribute
                {
                        get => (FontAttributes)GetValue(FontAttributeProperty);
                        set => SetValue(FontAttributeProperty, value);
                }

                public FontAttributes SecondaryTitleFontAttribute
                {
                        get => (FontAttributes)GetValue(SecondaryTitleFontAttributeProperty);
                        set => SetValue(SecondaryTitleFontAttributeProperty, value);
                }

                /// <summary>
                /// Null default and TwoWay binding mode, so a binding without a mode also writes
                /// values set here back to its source, including those copied from
                /// BackButtonIconSource.
                /// </summary>
                public static readonly BindableProperty StartIconSourceProperty = BindableProperty.Create(nameof(StartIconSource), typeof(ImageSource), typeof(AppBarComponent), null, BindingMode.TwoWay);

                public static readonly BindableProperty ProfilePictureSourceProperty = BindableProperty.Create(nameof(ProfilePictureSource), typeof(ImageSource), typeof(AppBarComponent), null, BindingMode.TwoWay);

                /// <summary>
                /// No default and no binding mode are given, so the value starts null and bindings
                /// are OneWay unless they state a mode.
                /// </summary>
                public static readonly BindableProperty ProfilePicClickCommandProperty = BindableProperty.Create(nameof(ProfilePicClickCommand), typeof(ICommand), typeof(AppBarComponent));

                /// <summary>
                /// The same OneWay, null-default setup as ProfilePicClickCommandProperty.
                /// </summary>
                public static readonly BindableProperty StartIconCommandProperty = BindableProperty.Create(nameof(StartIconCommand), typeof(ICommand), typeof(AppBarComponent));

                /// <summary>
                /// Typed as object, so any value can be passed; the default is null.
                /// </summary>
                public static readonly BindableProperty StartIconCommandParameterProperty = BindableProperty.Create(nameof(StartIconCommandParameter), typeof(object), typeof(AppBarComponent));

                public static readonly BindableProperty BackButtonTapCommandProperty = BindableProperty.Create(nameof(BackButtonTapCommand), typeof(ICommand), typeof(AppBarComponent));

                /// <summary>
                /// Declared with a string name instead of nameof and an explicit OneWay mode; its
                /// callback runs each time the value changes.
                /// </summary>
                public static readonly BindableProperty IsBackButtonEnabledProperty =
                                      BindableProperty.Create(propertyName: "IsBackButtonEnabled",
                                                              returnType: typeof(bool),
                                                              declaringType: typeof(AppBarComponent),
                                                              defaultValue: false,
                                                              defaultBindingMode: BindingMode.OneWay,
                                                              validateValue: null,
                                                              propertyChanged: (bindable, oldVal, newval) =>
                                                              {
                                                                      // Casts the bindable back to the bar whose property
                                                                      // changed.
                                                                      var phoneNumberControl = (AppBarComponent)bindable;
                                                                      // Only a change to true copies the icon; a change to
                                                                      // false leaves StartIconSource showing the back
                                                                      // icon.
                                                                      if (newval is bool && (bool)newval == true)
                                                                      {
                                                                              phoneNumberControl.StartIconSource = phoneNumberControl.BackButtonIconSource;
                                                                      }
                                                              });

                /// <summary>
                /// Both callbacks write the same value, so the order does not matter. If the back
                /// button is enabled first, that copies null and setting the icon then copies the
                /// icon. If the icon is set first, nothing happens until enabling copies it.
                /// </summary>
                public static readonly BindableProperty BackButtonIconSourceProperty = BindableProperty.Create(nameof(BackButtonIconSource),
                                                                                                            typeof(ImageSource),
                                                                                                            typeof(AppBarComponent),
                                                                                                            null,
                                                                                                            BindingMode.TwoWay,
                                                                                                            null,
                                                                                                            (bindable, oldVal, newval) =>
                                                                                                            {
                                                                                                                    var phoneNumberControl = (AppBarComponent)bindable;
                                                                                                                    // A null icon or a disabled back button leaves
                                                                                                                    // StartIconSource unchanged.
                                                                                                                    if (newval is ImageSource && phoneNumberControl.IsBackButtonEnabled)
                                                                                                                    {
                                                                                                                            phoneNumberControl.StartIconSource = phoneNumberControl.BackButtonIconSource;
                                                                                                                    }
                                                                                                            });

                /// <summary>
                /// TwoWay binding mode, a null default and no change callback.
                /// </summary>
                public static readonly BindableProperty ActionItemsProperty = BindableProperty.Create(nameof(ActionItems),
                                                                                                       typeof(ObservableCollection<AppBarActionItem>),
                                                                                                       typeof(AppBarComponent),
                                                                                                       null,
                                                                                                       BindingMode.TwoWay);

                /// <summary>
                /// Named arguments with no default or mode, so the value starts null and bindings
                /// are OneWay.
                /// </summary>
                public static readonly BindableProperty OverFlowMenusProperty = BindableProperty.Create(propertyName: nameof(OverFlowMenus),
                                                                                                       returnType: typeof(ObservableCollection<MenuItem>),
                                                                                                       declaringType: typeof(AppBarComponent),
                                                                                                       propertyChanged: (bindable, oldVal, newval) =>
                                                                                                       {
                                                                                                               var appBar = (AppBarComponent)bindable;
                                                                                                               // Assigning null leaves popupView's visibility as it
                                                                                                               // was.
                                                                                                               if (newval != null)
                                                                                                               {
                                                                                                                       var list = newval as ObservableCollection<MenuItem>;
                                                                                                                       if (list != null)
                                                                                                                       {
                                                                                                                               // An empty collection hides the popup and any item
                                                                                                                               // shows it. popupView must already exist when the
                                                                                                                               // collection is assigned, because the callback reads
                                                                                                                               // it.
                                                                                                                               appBar.popupView.IsVisible = list.Any();
                                                                                                                       }
                                                                                                               }
                                                                                                       });

                /// <summary>
                /// Null by default with OneWay binding, the same as the action item command below.
                /// </summary>
                public static readonly BindableProperty OverFlowMenuSelectedCommandProperty = BindableProperty.Create(nameof(OverFlowMenuSelectedCommand),
                                                                                                                      typeof(ICommand),
                                                                                                                      typeof(AppBarComponent));

                /// <summary>
                /// Null default and OneWay binding.
                /// </summary>
                public static readonly BindableProperty ActionItemSelectedCommandProperty = BindableProperty.Create(nameof(ActionItemSelectedCommand),
                                                                                                                    typeof(ICommand),
                                                                                                                    typeof(AppBarComponent));

                /// <summary>
                /// The default is taken from ThemeColor once, when the static field is initialized.
                /// Later changes to ThemeColor.PrimaryColorBrightness do not reach bars that still use
                /// the default.
                /// </summary>
                public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(AppBarComponent), ThemeColor.PrimaryColorBrightness.ToFormsColor(), BindingMode.TwoWay);

                /// <summary>
                /// The same ThemeColor default as TitleColor, taken once when the static fields
                /// initialize.
                /// </summary>
                public static readonly BindableProperty SecondaryTitleColorProperty = BindableProperty.Create(nameof(SecondaryTitleColor), typeof(Color), typeof(AppBarComponent), ThemeColor.PrimaryColorBrightness.ToFormsColor(), BindingMode.TwoWay);

                /// <summary>
                /// Also evaluated once at type initialization, so a later theme change does not
                /// reach bars still using the default.
                /// </summary>
                public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(AppBarComponent), ThemeColor.PrimaryColor.ToFormsColor(), BindingMode.TwoWay);

                /// <summary>
                /// Starts as an empty string, as SecondaryTitle does.
                /// </summary>
                public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(AppBarComponent), string.Empty);

                public static readonly BindableProperty SecondaryTitleProperty = BindableProperty.Create(nameof(SecondaryTitle), typeof(string), typeof(AppBarComponent), string.Empty);

                /// <summary>
                /// Both alignments start at TextAlignment.Start.
                /// </summary>
                public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(AppBarComponent), TextAlignment.Start);

                /// <summary>
                /// Matches the main title's Start default.
                /// </summary>
                public static readonly BindableProperty SecondaryTitleHorizontalTextAlignmentProperty = BindableProperty.Create(nameof(SecondaryTitleHorizontalTextAlignment), typeof(TextAlignment), typeof(AppBarComponent), TextAlignment.Start);

                /// <summary>
                /// The cast to double is needed because BindableProperty.Create rejects a default
                /// whose type differs from the return type, and a bare 18 is an int.
                /// </summary>
                public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(AppBarComponent), (double)18);

                /// <summary>
                /// 14 is cast to double for the same reason.
                /// </summary>
                public static readonly BindableProperty SecondaryTitleFontSizeProperty = BindableProperty.Create(nameof(SecondaryTitleFontSize), typeof(double), typeof(AppBarComponent), (double)14);

                /// <summary>
                /// Bold for the main title.
                /// </summary>
                public static readonly BindableProperty FontAttributeProperty = BindableProperty.Create(nameof(FontAttribute), typeof(FontAttributes), typeof(AppBarComponent), FontAttributes.Bold);

                /// <summary>
                /// None for the secondary title, so it has no bold or italic.
                /// </summary>
                public static readonly BindableProperty SecondaryTitleFontAttributeProperty = BindableProperty.Create(nameof(SecondaryTitleFontAttribute), typeof(FontAttributes), typeof(AppBarComponent), FontAttributes.None);
        }
}
