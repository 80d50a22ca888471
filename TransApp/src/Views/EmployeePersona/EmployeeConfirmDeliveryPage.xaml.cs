/*
 * Code-behind for the employee page where a stop's shipments and boxes are confirmed as delivered
 * or failed. The constructor fills the view model with four placeholder rows, and LoadMasterDetail
 * later swaps in the real stop list. When a shipment or box is picked, ShipmentStopDetail_Tapped
 * or BoxStopDetail_Tapped writes it to Preferences as JSON, records its index in ShipmentCounter
 * and the entity in serviceClickData, and sets the buttons through BuildView or BuildViewBoxes,
 * then opens a details route. The attempt and attachment tap handlers read that shared state, so
 * one of those two methods must run first. BuildShipmentList builds a shipment card in code whose
 * bindings name StopWiseServicesEntity properties.
 */
using System;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Business;
using TransApp.CustomClasses;
using TransApp.Data;
using TransApp.Entities.App.Entities;
using TransApp.Entities.Implementation;
using TransApp.Entities.Payload;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;
using TransApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    /// <summary>
    /// This is Employew confirm Delivery page
    /// </summary>
    ///
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeConfirmDeliveryPage : BaseContentPage
    {
        #region Private readonly members

        private readonly OfflineStorage offlineStorage;

        /// <summary>
        /// Filled from the DependencyService in the constructor, and read at once for
        /// principal.Settings.Language. An implementation of ITransAppPrincipal must therefore be
        /// registered before the page is built, or the constructor throws on a null reference.
        /// </summary>
        private readonly ITransAppPrincipal principal;

        /// <summary>
        /// Holds the exception code of the shipment last opened through ShipmentStopDetail_Tapped,
        /// or the code of the last box read by the loop in BoxStopDetail_Tapped.
        /// </summary>
        private string ExceptionCode;

        #endregion Private readonly members

        #region Public properties

        private EmployeeDetailsViewModel viewModel;

        /// <summary>
        /// Raises a change notification only when a different instance is assigned. Changes made to
        /// the current instance, such as those in LoadMasterDetail, do not go through this setter.
        /// </summary>
        public EmployeeDetailsViewModel ViewModel
        {
            get => viewModel;
            set
            {
                if (viewModel != value)
                {
                    viewModel = value;
                    OnPropertyChanged("ViewModel");
                }
            }
        }

        private bool _isRefreshing = false;

        /// <summary>
        /// To track the state of refreshing
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            // Unlike ViewModel, raises IsRefreshing on every assignment, even when the value has
            // not changed.
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        /// <summary>
        /// property for changing the shipment items
        /// </summary>
        private int ShipmentCounter = 0;

        /// <summary>
        /// Boxview Height
        /// </summary>
        private readonly double _boxviewHeightRequest = AppConstants.BoxviewHeightRequest;
        #endregion Public properties

        #region Constructor

        /// <summary>
        /// constructor to initialize all the default values.
        /// </summary>
        public EmployeeConfirmDeliveryPage()
        {
            // Must run before anything else, because the named XAML elements used later
            // (AttemptSuccess, ShipmentAttachIcon, lbl_ShipmentId and others) are only assigned
            // here.
            InitializeComponent();

            offlineStorage = new OfflineStorage();

            principal = Xamarin.Forms.DependencyService.Get<ITransAppPrincipal>();
            // Seeds four placeholder rows so the list has content before LoadMasterDetail supplies
            // real data. All four have an empty ShipmentId and ExceptionCode, only the first shows
            // a ShipmentNumber label, and each carries the current language setting as its
            // ReferenceNumberValue. If BuildView is given one of these rows, it takes the
            // no-shipment branch.
            ViewModel = new EmployeeDetailsViewModel()
            {
                StopNumberCount = "0",
                StopWiseServices = new ObservableCollection<StopWiseServicesEntity>
                {
                    new StopWiseServicesEntity()
                    {
                       Seq="Service ID",
                       ShipmentId="",
                       ShipmentNumber="Shipment ID",
                       NumOfAttachments="Attachments",
                       ReferenceNumberValue=principal.Settings.Language,
                       ExceptionCode="",
                       ReferenceCodeValue="Reference Code",
                    },
                    new StopWiseServicesEntity()
                    {
                       Seq="Service ID",
                       ShipmentId="",
                       ShipmentNumber="",
                       NumOfAttachments="Attachments",
                       ReferenceNumberValue=principal.Settings.Language,
                       ExceptionCode="",
                       ReferenceCodeValue="Reference Code",
                    },
                    new StopWiseServicesEntity()
                    {
                       Seq="Service ID",
                       ShipmentId="",
                       ShipmentNumber="",
                       NumOfAttachments="Attachments",
                       ReferenceNumberValue=principal.Settings.Language,
                       ExceptionCode="",
                       ReferenceCodeValue="Reference Code",
                    },
                    new StopWiseServicesEntity()
                    {
                       Seq="Service ID",
                       ShipmentId="",
                       ShipmentNumber="",
                       NumOfAttachments="Attachments",
                       ReferenceNumberValue=principal.Settings.Language,
                       ExceptionCode="",
                       ReferenceCodeValue="Reference Code",
                    }

                },
            };

            // Relative bindings on this page resolve against the view model's properties, such as
            // StopWiseServices and StopNumberCount, not against page properties like IsRefreshing.
            BindingContext = ViewModel;
        }

        #endregion Constructor

        #region Load MasterDetail

        /// <summary>
        /// The entity from the last non-history ShipmentStopDetail_Tapped, or from any
        /// BoxStopDetail_Tapped. AttemptSuccess_Tapped and AttemptFail_Tapped serialize it as it
        /// is, so it stays null until one of those methods has run.
        /// </summary>
        private StopWiseServicesEntity serviceClickData;

        /// <summary>
        /// Method to load MasterDetail
        /// </summary>
        /// <param name="stopWiseServicesEntities"> it load all Stop in Master</param>
        /// <param name="stopNumberCount"> it return stopNumberCount </param>
        /// <returns> return nothing </returns>
        public void LoadMasterDetail(ObservableCollection<StopWiseServicesEntity> stopWiseServicesEntities, string stopNumberCount)
        {
            // Empties the old collection object before the reference is replaced. If the caller
            // passes the same instance the view model already holds, that instance is emptied
            // first and then assigned back, so the list ends up empty.
            ViewModel.StopWiseServices.Clear();
            ViewModel.StopWiseServices = stopWiseServicesEntities;
            ViewModel.StopNumberCount = stopNumberCount;
        }

        #endregion Load MasterDetail

        #region TAPPED ACTIONS

        /// <summary>
        /// The AttemptSuccess_Tapped
        /// </summary>
        /// <param name="sender"> the sender<see cref="object"/></param>
        /// <param name="e">    the e<see cref="EventArgs"/></param>
        private async void AttemptSuccess_Tapped(object sender, EventArgs e)
        {
            // When the success control is disabled, shows the localized Complete_notallowed
            // message with an OK button and stays on the page without touching Preferences.
            if (!AttemptSuccess.IsEnabled)
            {
                await DisplayAlert(string.Empty, LocalizationResourceManager.Instance["Complete_notallowed"], "OK");
                return;
            }
            // Writes the selected entity under SuccessfulEntity before navigating. If the user has
            // not opened a shipment or box yet, the serialized value is whatever serviceClickData
            // holds at that moment.
            Preferences.Set("SuccessfulEntity", Serialize.ToJson(serviceClickData));
            await Core.NavigationService.Current.Launch("///EmployeeShipmentModificationPage");
        }

        /// <summary>
        /// The AttemptFail_Tapped
        /// </summary>
        /// <param name="sender"> the sender<see cref="object"/></param>
        /// <param name="e">    the e<see cref="EventArgs"/></param>
        private async void AttemptFail_Tapped(object sender, EventArgs e)
        {
            // Unlike AttemptSuccess_Tapped, this handler does not check IsEnabled. It always
            // stores the current serviceClickData under FailedEntity and then navigates.
            Preferences.Set("FailedEntity", Serialize.ToJson(serviceClickData));
            await Core.NavigationService.Current.Launch("///EmployeeExceptionPage");
        }

        /// <summary>
        /// The ShipmentAttachmentIcon_Tapped
        /// </summary>
        /// <param name="sender"> the sender<see cref="object"/></param>
        /// <param name="e">    the e<see cref="EventArgs"/></param>
        private async void ShipmentAttachmentIcon_Tapped(object sender, EventArgs e)
        {
            // The check uses the XAML element named ShipmentAttachIcon, whose enabled state is set
            // by BuildView and BuildViewBoxes. It does not use the image that raised the tap.
            if (!ShipmentAttachIcon.IsEnabled)
            {
                await DisplayAlert(string.Empty, LocalizationResourceManager.Instance["Complete_notallowed"], "OK");
                return;
            }
            else
            {
                // ShipmentCounter picks the row from StopWiseServices, so with three rows and a
                // counter of 2 the third row becomes ShipmentHeader. The null-conditional only
                // guards ViewModel; an empty list or an index out of range still throws from the
                // indexer.
                Preferences.Set("ShipmentHeader", Serialize.ToJson(ViewModel?.StopWiseServices[ShipmentCounter]));
                // Removing the box keys drops any box selection left by an earlier
                // BoxStopDetail_Tapped, so only shipment-level data remains stored.
                Preferences.Remove("BoxDetail");
                Preferences.Remove("BoxHeaderKey");
                await Core.NavigationService.Current.Launch($"///EmployeeShipmentDetailsPage/EmployeeShipmentAttachmentsPage");
            }
        }

        /// <summary>
        /// The ViewDetails_Tapped
        /// </summary>
        /// <param name="sender"> the sender<see cref="object"/></param>
        /// <param name="e">    the e<see cref="EventArgs"/></param>
        private async void ViewDetails_Tapped(object sender, EventArgs e)
        {
            // Writes nothing to Preferences, so the stored keys stay as the last detail method
            // left them.
            await Core.NavigationService.Current.Launch($"///EmployeeShipmentDetailsPage");
        }

        #endregion TAPPED ACTIONS

        #region Build view with stopnumbers

        /// <summary>
        /// Method to build Shipment stop items
        /// </summary>
        /// <param name="getServicesDataWithShipment"> it return getServicesDataWithShipment </param>
        /// <param name="ShipmentCounter"> it return ShipmentCounter</param>
        /// <returns> return nothing </returns>
        public void BuildView(StopWiseServicesEntity getServicesDataWithShipment, int ShipmentCounter)
        {
            // retryresult is never changed in this method, so a row with no exception code and an
            // AttemptCount of 0 always reaches the second branch of ModifyButtonvisible.
            bool resultEntity = true;
            bool result = true;
            bool retryresult = true;

            //--------------- condition for no shipment stop  --------------/
            if (getServicesDataWithShipment.ShipmentId == "" && (getServicesDataWithShipment.ExceptionCode == "" || getServicesDataWithShipment.ExceptionCode == null))
            {
                AttachmentCounterLabel.IsVisible = false;
                ShipmentAttachIcon.IsEnabled = false;

                resultEntity = true;
            }
            else
            {
                AttachmentCounterLabel.IsVisible = true;
                ShipmentAttachIcon.IsEnabled = true;

                // The parameter hides the field of the same name, so "this." is what stores it.
                // ShipmentStopDetail_Tapped passes 0 here and then overwrites the field with the
                // index it finds.
                this.ShipmentCounter = ShipmentCounter;
                resultEntity = false;
            }
            // result is false whenever the entity carries a non-empty exception code, and true
            // otherwise.
            if (getServicesDataWithShipment.ExceptionCode != "" && getServicesDataWithShipment.ExceptionCode != null)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            // The button layout is chosen from the entity's ExceptionCode and AttemptCount and
            // from retryresult. The shipment id and attachment labels are then filled from the
            // entity.
            ModifyButtonvisible(getServicesDataWithShipment, resultEntity, result, retryresult);
        }

        /// <summary>
        /// Method to load Shipment stop details
        /// </summary>
        /// <param name="StopWiseServicesEntity"> it return StopWiseServicesEntity </param>
        /// <returns> return nothing </returns>
        public async void ShipmentStopDetail_Tapped(StopWiseServicesEntity StopWiseServicesEntity, Boolean IsFromHISTORYDetail)
        {
            // The collection is cleared before it is serialized, so ShipmentHeader first holds an
            // empty collection and BoxDetail holds the JSON of an empty string. The non-history
            // path does not write ShipmentHeader again.
            ViewModel.ShipmentDetailStopWiseServices.Clear();
            Preferences.Set("BoxDetail", Serialize.ToJson(""));
            Preferences.Set("ShipmentHeader", Serialize.ToJson(ViewModel.ShipmentDetailStopWiseServices));
            if (!IsFromHISTORYDetail)
            {
                // BuildView runs before the index search, so the button state is already set when
                // the loop replaces the counter of 0 with the real position.
                BuildView(StopWiseServicesEntity, 0);
                ExceptionCode = StopWiseServicesEntity.ExceptionCode;
                this.serviceClickData = StopWiseServicesEntity;
                // Rows are matched by ShipmentId and the first match wins. For example, ids A, B
                // and C with B tapped give 1. An entity with an empty ShipmentId matches the first
                // placeholder row. If nothing matches, the field keeps the value it had after
                // BuildView.
                for (int i = 0; i < ViewModel.StopWiseServices.Count; i++)
                {
                    if (StopWiseServicesEntity.ShipmentId == ViewModel.StopWiseServices[i].ShipmentId)
                    {
                        ShipmentCounter = i;
                        break;
                    }
                }
                this.ShipmentCounter = ShipmentCounter;
            }
            else
            {
                // A history view is read-only. The attempt buttons are hidden, and the OK and
                // Modify buttons are shown but disabled and greyed with the DisabledColor and
                // OnSurfaceColor resources. serviceClickData is left unchanged, and the counter is
                // set to 0.
                AttemptFail.IsVisible = false;
                AttemptSuccess.IsVisible = false;
                OkReviewData.IsVisible = true;
                ModifyData.IsVisible = true;

                OkReviewData.IsEnabled = false;
                OkReviewData.BackgroundColor = (Color)App.Current.Resources["DisabledColor"];
                OkReviewData.TextColor = (Color)App.Current.Resources["OnSurfaceColor"];

                ModifyData.IsEnabled = false;
                ModifyData.BackgroundColor = (Color)App.Current.Resources["DisabledColor"];
                ModifyData.TextColor = (Color)App.Current.Resources["OnSurfaceColor"];

                ShipmentCounter = 0;
            }
            // Both paths configure the buttons before navigating, so the details route opens with
            // the buttons already set.
            await Core.NavigationService.Current.Launch("///EmployeeShipmentDetailsPage");
        }

        /// <summary>
        /// Method to modify the buttons
        /// </summary>
        /// <param name="StopWiseServicesEntity"> it return StopWiseServicesEntity </param>
        /// <param name="resultEntity"> it return resultEntity </param>
        /// <param name="result"> it return result </param>
        /// <param name="retryresult"> it return retryresult </param>
        /// <returns> return nothing </returns>
        public void ModifyButtonvisible(StopWiseServicesEntity StopWiseServicesEntity, bool resultEntity, bool result, bool retryresult)
        {
            // First branch: no exception code and AttemptCount of 1, 2 or 3. Second branch: no
            // exception code, AttemptCount of 0 and retryresult true. Both branches show the
            // success and fail buttons with the same styling. Any exception code, or a count such
            // as 4 or -1, falls to the else branch, which shows OK and Modify instead.
            if ((StopWiseServicesEntity.ExceptionCode == "" || StopWiseServicesEntity.ExceptionCode == null) &&
                (StopWiseServicesEntity.AttemptCount == 3 || StopWiseServicesEntity.AttemptCount == 2 || StopWiseServicesEntity.AttemptCount == 1))
            {
                AttemptSuccess.HorizontalOptions = LayoutOptions.End;
                AttemptFail.HorizontalOptions = LayoutOptions.Start;
                AttemptSuccess.WidthRequest = 100;
                AttemptFail.WidthRequest = 100;
                AttemptSuccess.IsEnabled = true;
                AttemptFail.IsEnabled = true;
                AttemptFail.BackgroundColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BackgroundColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptSuccess.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BorderColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptFail.BorderColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.IsVisible = true;
                AttemptSuccess.IsVisible = true;
                // Thickness takes left, top, right and bottom, so the fail button gets 10 units of
                // space on its right, towards the success button, and 15 below it.
                AttemptFail.Margin = new Thickness(0, 0, 10, 15);
                AttemptSuccess.Margin = new Thickness(0);
                OkReviewData.IsVisible = false;
                ModifyData.IsVisible = false;
            }
            else if ((StopWiseServicesEntity.ExceptionCode == "" || StopWiseServicesEntity.ExceptionCode == null) &&
                (StopWiseServicesEntity.AttemptCount == 0) && retryresult)
            {
                AttemptSuccess.HorizontalOptions = LayoutOptions.End;
                AttemptFail.HorizontalOptions = LayoutOptions.Start;
                AttemptSuccess.WidthRequest = 100;
                AttemptFail.WidthRequest = 100;
                AttemptSuccess.IsEnabled = true;
                AttemptFail.IsEnabled = true;
                AttemptFail.BackgroundColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BackgroundColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptSuccess.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BorderColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptFail.BorderColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.IsVisible = true;
                AttemptSuccess.IsVisible = true;
                AttemptFail.Margin = new Thickness(0, 0, 10, 15);
                AttemptSuccess.Margin = new Thickness(0);
                OkReviewData.IsVisible = false;
                ModifyData.IsVisible = false;
            }
            else
            {
                // This branch changes only visibility. Enabled state and colors set earlier on
                // OkReviewData and ModifyData, for example greyed out by a history view, carry
                // over.
                AttemptFail.IsVisible = false;
                AttemptSuccess.IsVisible = false;
                OkReviewData.IsVisible = true;
                ModifyData.IsVisible = true;
            }
            // Runs after whichever branch was taken, so the labels always reflect the entity
            // passed in.
            InitializeFields(StopWiseServicesEntity);
        }

        /// <summary>
        /// Method to initialize the Fields
        /// </summary>
        /// <param name="StopWiseServicesEntity"> it return StopWiseServicesEntity </param>
        /// <returns> return nothing </returns>
        public void InitializeFields(StopWiseServicesEntity StopWiseServicesEntity)
        {
            // Both values are copied as text at call time; they are not bindings, so later changes
            // to the entity do not update these labels.
            lbl_ShipmentId.Text = StopWiseServicesEntity.ShipmentId;
            AttachmentCounterLabel.Text = StopWiseServicesEntity.NumOfAttachments;
        }

        #endregion Build view with stopnumbers

        #region Build view with boxes

        /// <summary>
        /// Method to build Shipment Box items
        /// </summary>
        /// <param name="BoxDetailResponse"> it return BoxDetailResponse </param>
        /// <param name="ShipmentCounter"> it return ShipmentCounter</param>
        /// <returns> return nothing </returns>
        public void BuildViewBoxes(BoxDetailResponse BoxDetailResponse, int ShipmentCounter)
        {
            bool result = true;
            bool retryresult = true;

            // For a box, the attachment count and icon are enabled only when the box has no
            // exception code. For example, a box with code "X" hides its count and disables the
            // icon.
            if (BoxDetailResponse.ExceptionCode == "" || BoxDetailResponse.ExceptionCode == null)
            {
                AttachmentCounterLabel.IsVisible = true;
                ShipmentAttachIcon.IsEnabled = true;
                result = false;
            }
            else
            {
                AttachmentCounterLabel.IsVisible = false;
                ShipmentAttachIcon.IsEnabled = false;
                result = true;
            }

            // This second test decides the value of result that is passed on: true when the code
            // is null or empty, false otherwise.
            if (string.IsNullOrEmpty(BoxDetailResponse.ExceptionCode))
            {
                result = true;
            }
            else
            {
                result = false;
            }
            // As in the shipment path, the branch is chosen from the box's ExceptionCode and
            // AttemptCounter together with retryresult, which is always true here.
            ModifyButtonVisibleforBox(BoxDetailResponse, result, retryresult, ShipmentCounter);
        }

        /// <summary>
        /// Method to load Shipment Box details
        /// </summary>
        /// <param name="StopWiseServicesEntity"> it return StopWiseServicesEntity </param>
        /// <returns> return nothing </returns>
        public async void BoxStopDetail_Tapped(StopWiseServicesEntity StopWiseServicesEntity, ObservableCollection<BoxDetailResponse> BoxDetailResponse, Boolean IsFromHISTORYDetail, string ReferenceCodeValue)
        {
            // Finds the shipment's position by ShipmentId, where the first match wins. Unlike
            // ShipmentStopDetail_Tapped, nothing resets the counter beforehand, so a missing match
            // leaves the index from the previous selection.
            for (int i = 0; i < ViewModel.StopWiseServices.Count; i++)
            {
                if (StopWiseServicesEntity.ShipmentId == ViewModel.StopWiseServices[i].ShipmentId)
                {
                    ShipmentCounter = i;
                    break;
                }
            }

            this.ShipmentCounter = ShipmentCounter;
            // Set for both history and non-history calls, unlike the shipment path, which sets it
            // only outside history.
            serviceClickData = StopWiseServicesEntity;

            // Reads boxes 0 to ItemCount - 1, so the field ends with the code of box ItemCount -
            // 1. An ItemCount of 0 leaves the field unchanged. An ItemCount larger than the
            // collection throws, and a null collection yields null codes here but throws in the
            // foreach below.
            for (int i = 0; i < StopWiseServicesEntity.ItemCount; i++)
            {
                ExceptionCode = BoxDetailResponse?[i].ExceptionCode;
            }
            // Copies the boxes into the view model's existing collection instead of replacing it,
            // so anything holding that collection sees the new items.
            ViewModel.BoxDetails.Clear();
            foreach (var list in BoxDetailResponse)
            {
                ViewModel.BoxDetails.Add(list);
            }


            // Stores the shipment, then resets the box keys: BoxHeader becomes the JSON of an
            // empty string, BoxDetail becomes the first box, and BoxHeaderKey becomes the raw
            // reference code without serialization. Indexing BoxDetails[0] requires at least one
            // box; an empty collection throws.
            Preferences.Set("ShipmentHeader", Serialize.ToJson(serviceClickData));
            Preferences.Remove("BoxDetail");
            Preferences.Remove("BoxHeaderKey");
            Preferences.Set("BoxHeader", Serialize.ToJson(""));
            Preferences.Set("BoxDetail", Serialize.ToJson(ViewModel.BoxDetails[0]));
            Preferences.Set("BoxHeaderKey", ReferenceCodeValue);
            if (!IsFromHISTORYDetail)
            {
                // Only the first box decides the button layout and the attachment count, whichever
                // box the user opened.
                BuildViewBoxes(BoxDetailResponse[0], ShipmentCounter);
            }
            else
            {
                // Same read-only layout as a shipment history view: the attempt buttons are
                // hidden, and OK and Modify are shown disabled with the disabled colors.
                AttemptFail.IsVisible = false;
                AttemptSuccess.IsVisible = false;
                OkReviewData.IsVisible = true;
                ModifyData.IsVisible = true;

                OkReviewData.IsEnabled = false;
                ModifyData.IsEnabled = false;
                OkReviewData.BackgroundColor = (Color)App.Current.Resources["DisabledColor"]; ;
                ModifyData.BackgroundColor = (Color)App.Current.Resources["DisabledColor"];
                OkReviewData.TextColor = (Color)App.Current.Resources["OnSurfaceColor"];
                ModifyData.TextColor = (Color)App.Current.Resources["OnSurfaceColor"];
            }
            // Opens the box details route, nested under the shipment details route.
            await Core.NavigationService.Current.Launch("///EmployeeShipmentDetailsPage/BoxDetailsPage");
        }

        /// <summary>
        /// Method to modify the buttons
        /// </summary>
        /// <param name="BoxDetailResponse"> it return BoxDetailResponse </param>
        /// <param name="result"> it return result </param>
        /// <param name="retryresult"> it return retryresult </param>
        /// <param name="ShipmentCounter"> it return ShipmentCounter </param>
        /// <returns> return nothing </returns>
        public void ModifyButtonVisibleforBox(BoxDetailResponse BoxDetailResponse, bool result, bool retryresult, int ShipmentCounter)
        {
            // Same three-way rule as ModifyButtonvisible, but it reads the box's AttemptCounter. A
            // counter of 1 to 3, or 0 with retryresult true, both without an exception code, show
            // the attempt buttons; anything else shows OK and Modify.
            if ((BoxDetailResponse.ExceptionCode == "" || BoxDetailResponse.ExceptionCode == null) &&
                (BoxDetailResponse.AttemptCounter == 3 || BoxDetailResponse.AttemptCounter == 2 || BoxDetailResponse.AttemptCounter == 1))
            {
                AttemptSuccess.HorizontalOptions = LayoutOptions.End;
                AttemptFail.HorizontalOptions = LayoutOptions.Start;
                AttemptSuccess.WidthRequest = 100;
                AttemptFail.WidthRequest = 100;
                AttemptSuccess.IsEnabled = true;
                AttemptFail.IsEnabled = true;
                AttemptFail.BackgroundColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BackgroundColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptSuccess.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BorderColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptFail.BorderColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.IsVisible = true;
                AttemptSuccess.IsVisible = true;
                AttemptFail.Margin = new Thickness(0, 0, 10, 15);
                AttemptSuccess.Margin = new Thickness(0);
                OkReviewData.IsVisible = false;
                ModifyData.IsVisible = false;
            }
            else if ((BoxDetailResponse.ExceptionCode == "" || BoxDetailResponse.ExceptionCode == null) &&
                (BoxDetailResponse.AttemptCounter == 0) && retryresult)
            {
                AttemptSuccess.HorizontalOptions = LayoutOptions.End;
                AttemptFail.HorizontalOptions = LayoutOptions.Start;
                AttemptSuccess.WidthRequest = 100;
                AttemptFail.WidthRequest = 100;
                AttemptSuccess.IsEnabled = true;
                AttemptFail.IsEnabled = true;
                AttemptFail.BackgroundColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BackgroundColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptSuccess.TextColor = (Color)App.Current.Resources["White"];
                AttemptSuccess.BorderColor = (Color)Application.Current.Resources["DarkSlateBlue"];
                AttemptFail.BorderColor = (Color)App.Current.Resources["MidnightBlue"];
                AttemptFail.IsVisible = true;
                AttemptSuccess.IsVisible = true;
                AttemptFail.Margin = new Thickness(0, 0, 10, 15);
                AttemptSuccess.Margin = new Thickness(0);
                OkReviewData.IsVisible = false;
                ModifyData.IsVisible = false;
            }
            else
            {
                // As in the shipment version, only visibility changes here, so any earlier
                // disabled styling on OK and Modify remains.
                AttemptFail.IsVisible = false;
                AttemptSuccess.IsVisible = false;
                OkReviewData.IsVisible = true;
                ModifyData.IsVisible = true;
            }

            InitializeFieldsforBox(BoxDetailResponse, ShipmentCounter);
        }

        /// <summary>
        /// Method to initialize the Fields for a box
        /// </summary>
        /// <param name="BoxDetailResponse"> it return BoxDetailResponse </param>
        /// <param name="ShipmentCounter"> it return ShipmentCounter </param>
        /// <returns> return nothing </returns>
        public void InitializeFieldsforBox(BoxDetailResponse BoxDetailResponse, int ShipmentCounter)
        {
            // The shipment id comes from the stop list row at ShipmentCounter, not from the box,
            // so the counter must be a valid index into StopWiseServices or this throws.
            lbl_ShipmentId.Text = ViewModel.StopWiseServices[ShipmentCounter].ShipmentId;
            AttachmentCounterLabel.Text = BoxDetailResponse.NumberOfAttachments;
        }

        /// <summary>
        /// Method to clear the values of an item
        /// </summary>
        /// <param name="serviceClickData"> it returns serviceClickData </param>
        /// <returns> return nothing </returns>
        public void ReturnFirstItem(StopWiseServicesEntity serviceClickData)
        {
            // Blanks these seven text fields on the instance passed in, not on a copy. The
            // parameter hides the serviceClickData field, so whichever entity the caller passes is
            // changed, and any list or field holding that same object sees the blanks.
            // AttemptCount and ItemCount are left as they were.
            serviceClickData.Seq = "";
            serviceClickData.ShipmentId = "";
            serviceClickData.ShipmentNumber = "";
            serviceClickData.NumOfAttachments = "";
            serviceClickData.ReferenceNumberValue = "";
            serviceClickData.ExceptionCode = "";
            serviceClickData.ReferenceCodeValue = "";
        }

        #endregion Build view with boxes

        /// <summary>
        /// Method to build the shipment item template
        /// </summary>

        #region Load view

        private View BuildShipmentList()
        {
            // Builds one card: a two-column row with the sequence circle and shipment number on
            // the left and the attachment icon and count on the right, then a reference code row,
            // a row with a hidden shipment id and a View Details link, and a separator. The
            // binding paths are StopWiseServicesEntity properties, so they resolve when such an
            // entity is the BindingContext.
            StackLayout root = new StackLayout()
            {
                Padding = new Thickness(10, 0, 0, 0),
                Margin = new Thickness(0, 10, 0, 0),
            };

            Grid stackLayout = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Two 1-star columns split the width evenly, so each side gets half of the row.
            stackLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });
            stackLayout.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            StackLayout cardstack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            // Grid.SetColumn is set before the child is added, so the card stack lands in the left
            // column.
            Grid.SetColumn(cardstack, 0);

            // Stop sequence inside a circle
            Label stopTypeLabel = new Label()
            {
                AutomationId = "AID_StopDetailPage_StopType",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            stopTypeLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            stopTypeLabel.SetBinding(Label.TextProperty, "Seq");
            stopTypeLabel.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");

            // A corner radius of 12 is half of the 24-unit width and height, which makes the frame
            // a circle around the sequence text.
            Frame Circleframe = new Frame()
            {
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                CornerRadius = 12,
                Content = stopTypeLabel,
            };
            Circleframe.SetDynamicResource(VisualElement.BackgroundColorProperty, "CircleShipmentNumberBgColor");
            cardstack.Children.Add(Circleframe);

            // Shipment number
            Label shipmentNumberLabel = new Label()
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            shipmentNumberLabel.SetBinding(Label.TextProperty, "ShipmentNumber");
            shipmentNumberLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            shipmentNumberLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            shipmentNumberLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            cardstack.Children.Add(shipmentNumberLabel);

            stackLayout.Children.Add(cardstack);

            //Attachment icon and label
            var attachlayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Padding = new Thickness(0, 0, 10, 0),
            };
            Grid.SetColumn(attachlayout, 1);

            SvgCachedImage AttachmentSvgImage = new SvgCachedImage
            {
                AutomationId = "AID_ShipmentAttach_Icon",
                StyleId = "ShipmentAttachIcon",
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                WidthRequest = 24,
                HeightRequest = 24,
            };
            // The binding has a fixed source, the attach icon constant, and passes it through the
            // app's imagetosvg converter. The icon is therefore the same on every card and does
            // not depend on the BindingContext.
            AttachmentSvgImage.SetBinding(CachedImage.SourceProperty, new Binding(".",
                converter: (IValueConverter)Application.Current.Resources["imagetosvg"],
                source: ImageConstants.AttachFileIcon));
            var attachTapGesture = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
            };
            // Taps go to ShipmentAttachmentIcon_Tapped, which checks the XAML element named
            // ShipmentAttachIcon. The StyleId here does not tie this image to that element.
            attachTapGesture.Tapped += ShipmentAttachmentIcon_Tapped;
            AttachmentSvgImage.GestureRecognizers.Add(attachTapGesture);
            attachlayout.Children.Add(AttachmentSvgImage);

            Label attachmentCountLabel = new Label()
            {
                AutomationId = "AID_ShipmentAttachments_value",
                FontSize = (double)Application.Current.Resources["font14"],
                FontFamily = (string)Application.Current.Resources["semiBoldRoboto"],
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            attachmentCountLabel.SetBinding(Label.TextProperty, "NumOfAttachments");
            attachmentCountLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            attachlayout.Children.Add(attachmentCountLabel);

            stackLayout.Children.Add(attachlayout);

            root.Children.Add(stackLayout);

            // Reference code value
            var ReferenceCode = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                IsVisible = true,
                Padding = new Thickness(0, 0, 0, 5),
            };

            Label referenceCodeLabel = new Label()
            {
                AutomationId = "AID_ShipRefNum_Label",
                FontSize = (double)Application.Current.Resources["font14"],
                FontFamily = (string)Application.Current.Resources["regularRoboto"],
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            referenceCodeLabel.SetBinding(Label.TextProperty, "ReferenceCodeValue");
            // The text comes from ReferenceCodeValue, but visibility is converted from
            // ReferenceNumberValue. In the placeholder rows that value is the language setting.
            referenceCodeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReferenceNumberValue",
                converter: (IValueConverter)Application.Current.Resources["valueToIsVisible"]));
            referenceCodeLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            ReferenceCode.Children.Add(referenceCodeLabel);

            root.Children.Add(ReferenceCode);

            // shipment ID label and view details
            var idLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Invisible carrier for the row's ShipmentId. Its StyleId matches lbl_ShipmentId, but
            // it is a separate label from the XAML one that InitializeFields writes to.
            Label IDlabel = new Label()
            {
                StyleId = "lbl_ShipmentId",
                IsVisible = false,
            };
            IDlabel.SetBinding(Label.TextProperty, "ShipmentId");
            idLayout.Children.Add(IDlabel);

            Label viewDetails = new Label()
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "View_Details" }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Color)Application.Current.Resources["PrimaryColor"],
                FontSize = (double)Application.Current.Resources["font14"],
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 10, 0),
            };
            viewDetails.SetDynamicResource(Label.FontFamilyProperty, "boldRoboto");
            var viewDetailsTapGesture = new TapGestureRecognizer()
            {
                NumberOfTapsRequired = 1,
            };
            // Taps open the details route through ViewDetails_Tapped, which does not record which
            // card was tapped.
            viewDetailsTapGesture.Tapped += ViewDetails_Tapped;
            viewDetails.GestureRecognizers.Add(viewDetailsTapGesture);
            idLayout.Children.Add(viewDetails);

            root.Children.Add(idLayout);

            // Boxview separator
            var boxView = new BoxView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TranslationX = -5,
                Margin = new Thickness(0, 10, 0, 0),
            };
            // A fixed source makes the height the AppConstants value on every card, whatever the
            // BindingContext.
            boxView.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", source: _boxviewHeightRequest));
            boxView.SetDynamicResource(BoxView.ColorProperty, "BackgroundColor");

            root.Children.Add(boxView);

            return root;
        }

        #endregion Load view
    }
}
