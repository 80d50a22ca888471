/*
 * Handles taps on accepted and offered load cards. Each handler shows an alert and stops when the
 * app is offline. Otherwise it reads the load ID from the tapped card's label and finds the
 * matching assignment in the view model's accepted or offered list. On a match it plays a short
 * press animation, sets the detail page title and workflow flags, and pushes a resolved
 * TripDetailPage. It then sets whether attachments may be edited: true for accepted loads, false
 * for offered ones.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    public partial class LandingPage : BaseContentPage
    {
        private async void TapAccepted_EventHandler(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var card = sender as Frame;
            var loadIdText = card.FindByName<Label>("lblAcceptedLoadId")?.Text;
            // The match is an exact, case-sensitive comparison on LoadIDText. If no assignment
            // matches or either list is null, entity stays null and the tap does nothing.
            Entity entity = this._viewModel.AcceptedLoads?.Assignments?.FirstOrDefault(t => t.Entity.LoadIDText.Equals(loadIdText))?.Entity;

            if (!card.Equals(null) && entity is not null)
            {
                await Task.Run(async () =>
                {
                    // Shrinks the card to 95% over 35 ms and restores it over 35 ms, so navigation
                    // starts after about 70 ms.
                    await card.ScaleTo(0.95, 35, Easing.CubicOut);
                    await card.ScaleTo(1, 35, Easing.CubicIn);
                });

                Config.LoadOrTripDetailPageTitle = GetNextPageTitle(loadIdText, isOffered: false, entity);
                GenericHelper.SetTeamAndRelay_WorkflowRelated_Flags(entity);
                var page = IocHelper.Resolve<TripDetailPage>();
                await App.navigationService.PushAsync(page);
                // This is assigned only after PushAsync returns.
                Config.CanEditAttachments = true;
            }
        }

        private async void TapOffered_EventHandler(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            var card = sender as Frame;
            var loadIdText = card.FindByName<Label>("lblOfferedLoadId")?.Text;
            // Same lookup as for accepted loads, but using the lblOfferedLoadId label and the
            // OfferedLoads list.
            Entity entity = this._viewModel.OfferedLoads?.Assignments?.FirstOrDefault(t => t.Entity.LoadIDText.Equals(loadIdText))?.Entity;

            if (!card.Equals(null) && entity is not null)
            {
                await Task.Run(async () =>
                {
                    await card.ScaleTo(0.95, 35, Easing.CubicOut);
                    await card.ScaleTo(1, 35, Easing.CubicIn);
                });

                Config.LoadOrTripDetailPageTitle = GetNextPageTitle(loadIdText, isOffered: true, entity);
                GenericHelper.SetTeamAndRelay_WorkflowRelated_Flags(entity);
                var page = IocHelper.Resolve<TripDetailPage>();
                await App.navigationService.PushAsync(page);
                Config.CanEditAttachments = false;
            }
        }
    }
}
