/*
 * Checks three pieces of app infrastructure: label lookup from the loaded language pack, the
 * navigation parameter a view model keeps, and GenericHelper's case-insensitive comparisons and
 * duration text.
 */
using System;
using System.Collections.Generic;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// Shares the "Device state" collection so that no test in another class changes the static
    /// language pack in parallel with these tests.
    /// </summary>
    [Collection("Device state")]
    public class AppInfraTests
    {
        [Fact]
        public void RxGivesTheLoadedLabelAndFallsBackToTheKey()
        {
            TransportResource.UpdateResources(new Dictionary<string, string> { { "Ok", "Okay" } });
            Assert.Equal("Okay", TransportResource.Rx("Ok"));
            Assert.Equal("Not_In_Pack", TransportResource.Rx("Not_In_Pack"));
            // Rx falls back to the key, while GetResource gives null for a label that is not in
            // the pack.
            Assert.Null(TransportResource.GetResource("Not_In_Pack"));

            TransportResource.UpdateResources(new Dictionary<string, string> { { "Alert", "Attention" } });
            // The second load replaces the pack instead of merging into it, so "Ok" is back to its
            // key.
            Assert.Equal("Ok", TransportResource.Rx("Ok"));
            Assert.Equal("Attention", new TranslateExtension { Text = "Alert" }.ProvideValue(null));
        }

        [Fact]
        public void ReturningToAPageKeepsTheParameterItWasNavigatedTo()
        {
            var viewModel = new BaseViewModel();
            var parameter = new Dictionary<string, object> { { "Stop", "S1" } };
            viewModel.NavigatedTo(parameter);
            // PopTo(null) is expected to leave the earlier parameter in place rather than clear
            // it.
            viewModel.PopTo(null);
            Assert.Same(parameter, viewModel.parameter);
        }

        [Fact]
        public void GenericHelperComparesIgnoringCaseAndFormatsDurations()
        {
            TransportResource.UpdateResources(new Dictionary<string, string> { { "Hour", "h" }, { "Minutes", "min" } });
            Assert.True("TRUE".AreEqual("true"));
            Assert.False(GenericHelper.AreEqual(null, "Load"));
            Assert.True("Trip".AreNotEqual("Load"));
            var start = new DateTime(2024, 3, 5, 22, 15, 0);
            // Starting at 22:15 and adding 25 h 40 min crosses midnight; the text counts total
            // hours instead of wrapping at 24, and "h" and "min" come from the pack loaded above.
            Assert.Equal("25 h 40 min", GenericHelper.GetDurationFromDateTimes(start, start.AddHours(25).AddMinutes(40)));
        }
    }
}
