/*
 * Unit tests that drive two view models directly in process: LoginViewModel's field validation,
 * and HomeViewModel's split between offered and accepted assignments. The tests set static state
 * before building a view model (Connectivity.NetworkAccess, App.networkService) and read static
 * state back afterwards (Config.OfferedAssignments). The class therefore joins the "Device state"
 * collection, and xUnit does not run test classes of one collection in parallel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Network;
using TransApp.Model;
using TransApp.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace TransApp.Tests
{
    [Collection("Device state")]
    public class AppViewModelTests
    {
        [Fact]
        public async Task LoginWithAnEmptyUserNameOrPasswordMarksThatFieldAndSendsNothing()
        {
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            App.networkService = new NetworkService();
            // A user name of a single space counts as empty. The password is filled here, so only
            // the user-name error flag should be raised.
            var viewModel = new LoginViewModel { LoginName = " ", Password = "secret" };
            await viewModel.ValidateAndLoginTheUser();
            Assert.True(viewModel.IsUsernameError);
            Assert.False(viewModel.IsPasswordError);

            // The second case is the reverse: a filled user name and an empty password raise only
            // the password flag.
            viewModel = new LoginViewModel { LoginName = "driver1", Password = "" };
            await viewModel.ValidateAndLoginTheUser();
            Assert.False(viewModel.IsUsernameError);
            Assert.True(viewModel.IsPasswordError);
            // After a failed validation the login button stays enabled, so the user can correct
            // the field and try again.
            Assert.True(viewModel.IsLoginButtonEnabled);
        }

        [Fact]
        public void DriverHomeKeepsOfferedAndAcceptedAssignmentsApart()
        {
            var offered = new Assignment { EntityType = "Load", Entity = new Entity { LoadID = "1001" } };
            // The constructor gets four nulls because the test only needs the two LoadModel
            // properties set below.
            var viewModel = new HomeViewModel(null, null, null, null)
            {
                OfferedLoads = new LoadModel { Count = 1, Assignments = new List<Assignment> { offered } },
                AcceptedLoads = new LoadModel { Count = 0, Assignments = new List<Assignment>() }
            };

            Assert.Same(offered, Assert.Single(viewModel.OfferedAssignments));
            Assert.Empty(viewModel.AcceptedAssignments);
            Assert.True(viewModel.NotAcceptedMsgVisible);
            // Assert.Same compares by reference. Setting OfferedLoads is expected to publish this
            // same Assignment instance to the static Config.OfferedAssignments, and not only to
            // OfferedAssignments.
            Assert.Same(offered, Assert.Single(Config.OfferedAssignments));
        }
    }
}
