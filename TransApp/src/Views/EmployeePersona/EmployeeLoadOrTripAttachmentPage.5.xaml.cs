/*
 * Builds in code the row template for a list of load or trip attachments, then uses a view model
 * taken from the binding context to load the documents and run row actions. Each row is either a
 * content strip or an Attach button strip, and the item's IsAttachButtonVisible flag picks which
 * one is shown. Row taps, check icons and the button bind their commands through the page's
 * BindingContext and pass the row item as the parameter. OnBindingContextChanged must store the
 * view model before OnAppearing can fetch documents. OnAppearing also retries the fetch after an
 * unauthorized error, based on token expiry, connectivity and re-login.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Onboarding;
using TransApp.Services;
using TransApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// Employee Load Or Trips Attachment Page
    /// </summary>
    public partial class EmployeeLoadOrTripAttachmentPage : BaseContentPage
    {
        #region private fields   
        /// <summary>
        /// Set only in OnBindingContextChanged, so it stays null until a binding context is
        /// assigned; OnAppearing checks for that before fetching.
        /// </summary>
        private EmployeeLoadOrTripAttachmentViewModel _viewModel;
        #endregion       

        #region Constructor
        public EmployeeLoadOrTripAttachmentPage()
        {
            InitializeComponent();
            // The factory runs for each cell the list creates, so every row gets its own controls
            // and gesture recognizers. The Application resource lookups inside it also happen per
            // cell, so those keys must exist when rows are built.
            loadOrTripsAttachmentListView.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout mainStack = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10),
                    Spacing = 10,
                };
                mainStack.SetBinding(OpacityProperty, "Opacity");
                // The inverse converter makes this strip visible only when IsAttachButtonVisible
                // is false, while attachLayout binds the same flag directly. A row therefore shows
                // either its content or its Attach button, never both.
                mainStack.SetBinding(IsVisibleProperty, new Binding("IsAttachButtonVisible", converter: (IValueConverter)Application.Current.Resources["inverseBooleanConverter"]));
                // A dynamic resource rather than a one-time value, so a change to SurfaceColor in
                // the resources repaints existing rows.
                mainStack.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
                mainStack.HorizontalOptions = LayoutOptions.FillAndExpand;
                mainStack.VerticalOptions = LayoutOptions.CenterAndExpand;



                var doucmentCheckTapGesture = new TapGestureRecognizer();
                // Inside a cell the binding context is the row item, so Source = this routes the
                // command lookup through the page to the view model. nameof yields just
                // "AttachmentTappedCommand", which keeps the path string in step with the property
                // name.
                doucmentCheckTapGesture.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding
                    {
                        Source = this,
                        Path = $"BindingContext.{nameof(_viewModel.AttachmentTappedCommand)}",
                        Mode = BindingMode.Default
                    });

                // Path "." binds the whole row item, so the command receives the tapped attachment
                // object itself.
                doucmentCheckTapGesture.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding
                    {
                        Path = ".",
                        Mode = BindingMode.Default
                    });

                mainStack.GestureRecognizers.Add(doucmentCheckTapGesture);

                FFImageLoading.Svg.Forms.SvgCachedImage menuIcon = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    WidthRequest = 24,
                    HeightRequest = 24,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                menuIcon.SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
                // The source is a fixed image constant rather than a property of the item, and the
                // imagetosvg converter turns it into something the SVG image can load. Every row
                // gets the same icon.
                menuIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = ImageConstants.GalleryIcon, Converter = (IValueConverter)Application.Current.Resources["imagetosvg"] });
                menuIcon.AutomationId = "AID_DocumentIcon";
                mainStack.Children.Add(menuIcon);

                

                StackLayout nameLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Vertical
                };

                Label doucmentName = new Label()
                {
                    FontFamily = (string)Application.Current.Resources["semiBoldRoboto"],
                    FontSize = (double)Application.Current.Resources["font16"],
                };
                doucmentName.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
                doucmentName.SetBinding(Label.TextProperty, "DocName");
                nameLayout.Children.Add(doucmentName);

                Label createdOn = new Label()
                {
                    FontFamily = (string)Application.Current.Resources["regularRoboto"],
                    FontSize = (double)Application.Current.Resources["font12"],
                };
                createdOn.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                // The second line shows DisplayCreatedBy and the third line shows
                // DisplayCreatedOn, so the creator text sits above the date text.
                createdOn.SetBinding(Label.TextProperty, "DisplayCreatedBy");
                nameLayout.Children.Add(createdOn);

                Label createdBy = new Label()
                {
                    FontFamily = (string)Application.Current.Resources["regularRoboto"],
                    FontSize = (double)Application.Current.Resources["font12"],
                };
                createdBy.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
                createdBy.SetBinding(Label.TextProperty, "DisplayCreatedOn");
                nameLayout.Children.Add(createdBy);

                mainStack.Children.Add(nameLayout);

                FFImageLoading.Svg.Forms.SvgCachedImage podIcon = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    WidthRequest = 30,
                    HeightRequest = 30,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                // The POD marker appears only for items whose IsPod is true.
                podIcon.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsPod"));
                podIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = ImageConstants.PODIcon, Converter = (IValueConverter)Application.Current.Resources["imagetosvg"] });
                podIcon.AutomationId = "AID_PODIcon";
                mainStack.Children.Add(podIcon);

                FFImageLoading.Svg.Forms.SvgCachedImage listItemIcon = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 18,
                    WidthRequest = 18,
                    Aspect = Aspect.AspectFit
                };
                // The next arrow is hidden while the item's IsInEditMode is true, via the same
                // inverse converter used for the strip.
                listItemIcon.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsInEditMode", converter: (IValueConverter)Application.Current.Resources["inverseBooleanConverter"]));
                listItemIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = ImageConstants.NextIcon_Blue, Converter = (IValueConverter)Application.Current.Resources["imagetosvg"] });
                listItemIcon.AutomationId = "AID_NextPage3";
                mainStack.Children.Add(listItemIcon);


                FFImageLoading.Svg.Forms.SvgCachedImage imgCheckIcon = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 18,
                    WidthRequest = 18,
                    Aspect = Aspect.AspectFit,
                };
                // Which of the two check icons shows depends on the item's separate IsCheckVisible
                // and IsUncheckVisible flags. Both, one or neither can be visible, depending on
                // what the view model sets.
                imgCheckIcon.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsCheckVisible"));
                imgCheckIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = ImageConstants.CheckIcon, Converter = (IValueConverter)Application.Current.Resources["imagetosvg"] });
                imgCheckIcon.AutomationId = "AID_PODIcon";

                var checkTapGesture = new TapGestureRecognizer();
                // Tapping the checked icon invokes UncheckCommand with the item. The unchecked
                // icon below invokes CheckCommand, so each tap asks the view model to flip the
                // item's state.
                checkTapGesture.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding
                    {
                        Source = this,
                        Path = $"BindingContext.{nameof(_viewModel.UncheckCommand)}",
                        Mode = BindingMode.Default
                    });

                checkTapGesture.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding
                    {
                        Path = ".",
                        Mode = BindingMode.Default
                    });

                imgCheckIcon.GestureRecognizers.Add(checkTapGesture);

                mainStack.Children.Add(imgCheckIcon);

                FFImageLoading.Svg.Forms.SvgCachedImage imgUnCheckIcon = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 18,
                    WidthRequest = 18,
                    Aspect = Aspect.AspectFit,
                };
                imgUnCheckIcon.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding("IsUncheckVisible"));
                imgUnCheckIcon.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = ImageConstants.UnCheckIcon, Converter = (IValueConverter)Application.Current.Resources["imagetosvg"] });
                imgUnCheckIcon.AutomationId = "AID_PODIcon";

                var uncheckTapGesture = new TapGestureRecognizer();
                uncheckTapGesture.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding
                    {
                        Source = this,
                        Path = $"BindingContext.{nameof(_viewModel.CheckCommand)}",
                        Mode = BindingMode.Default
                    });

                uncheckTapGesture.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding
                    {
                        Path = ".",
                        Mode = BindingMode.Default
                    });

                imgUnCheckIcon.GestureRecognizers.Add(uncheckTapGesture);

                mainStack.Children.Add(imgUnCheckIcon);

                StackLayout attachLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                attachLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");
                // Bound directly to IsAttachButtonVisible, the opposite of mainStack's binding
                // above.
                attachLayout.SetBinding(IsVisibleProperty, "IsAttachButtonVisible");

                Button attach = new Button()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10)
                };
                attach.AutomationId = "AID_Attach_Button";
                // The translation is resolved once, when the cell is created, with no service
                // provider, and is not bound. The text therefore stays as it was when the row was
                // built.
                attach.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Attach" }).ProvideValue(null);
                // Unlike the gestures, this path is a literal string, so renaming
                // UploadAttachCommand in the view model would silently break the binding. Path "."
                // passes the row item as the upload target.
                attach.SetBinding(Button.CommandProperty, new Binding() { Source = this, Path = "BindingContext.UploadAttachCommand", Mode = BindingMode.Default });
                attach.SetBinding(Button.CommandParameterProperty, new Binding() { Path = ".", Mode = BindingMode.Default });
                attach.SetDynamicResource(VisualElement.StyleProperty, "buttonNegativeStyle");
                attachLayout.Children.Add(attach);

                // Stacks the content strip and the attach strip; the one-unit bottom margin leaves
                // a thin gap between rows.
                StackLayout mainLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 0, 1),
                    Children = { mainStack, attachLayout }
                };
                return new ViewCell { View = mainLayout };
            });
        }

        #endregion

        #region  override Methods
        /// <summary>
        /// Because this is async void, nothing outside can observe its exceptions. Every failure is
        /// handled here, most of them by navigating back.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                if (_viewModel != null)
                {
                    // The loading flag is raised before the fetch and cleared in finally, so it
                    // drops on success and on every error path.
                    _viewModel.IsPageLoading = true;
                    await _viewModel.FetchAttachmentDocument();
                }
                // base.OnAppearing runs only after the fetch completes without throwing. On the
                // error paths it is not called.
                base.OnAppearing();
            }
            catch (UnauthorizedAccessException unauthorizedException)
            {
                // Three outcomes are possible. A token that has not expired gets a plain retry, an
                // expired token with connectivity gets a re-login attempt, and no connectivity
                // logs the user off with the page name and the original exception.
                try
                {
                    // Compares UTC now with the stored expiry. For example, if the expiry is ten
                    // minutes ahead, the fetch is retried once without logging in again.
                    if (DateTime.UtcNow < _viewModel.AccessTokenExpireOn)
                    {
                        await _viewModel.FetchAttachmentDocument();
                    }
                    else if (await LoginService.CheckInternetConnectivity())
                    {
                        // Defaults to true, so sessions that are not public-cloud logins retry the
                        // fetch without a re-login step. Only the public-cloud path can make it
                        // false.
                        var isSuccessfulLogin = true;
                        if (LoginService.CheckIfPublicCloudLogin())
                            isSuccessfulLogin = await LoginService.SetForLoginPublicCloud();

                        // A failed re-login sends the user back instead of retrying.
                        if (isSuccessfulLogin)
                            await _viewModel.FetchAttachmentDocument();
                        else
                            await _viewModel.navigationService.GoBack();
                    }
                    else
                        new OnBoardingService().LogOff(_viewModel.PageName, unauthorizedException);
                }
                catch (Exception)
                {
                    // A failure during the retry takes the user back to the previous page.
                    await _viewModel.navigationService.GoBack();
                }
            }
            catch (Exception ex)
            {
                // Any other failure during loading takes the user back to the previous page.
                await _viewModel.navigationService.GoBack();
            }
            finally
            {
                // Checked again because the finally block also runs when the view model was never
                // set.
                if (_viewModel != null)
                    _viewModel.IsPageLoading = false;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Only forwards to the base implementation; the page does no size-dependent layout of
            // its own.
            base.OnSizeAllocated(width, height);
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                // A direct cast, so a binding context of any other non-null type throws
                // InvalidCastException, while a null context leaves _viewModel null. Storing the
                // view model here is what lets OnAppearing and the command paths reach it.
                _viewModel = (EmployeeLoadOrTripAttachmentViewModel)BindingContext;
                base.OnBindingContextChanged();
            }
            catch (Exception)
            {
                // Rethrows unchanged with the original stack trace; the catch adds no handling of
                // its own.
                throw;
            }
        }
        #endregion

    }
}
