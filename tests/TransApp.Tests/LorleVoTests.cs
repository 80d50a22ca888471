/*
 * Checks three things in the LorleVo controls: every ThemeColor key has a colour in the base
 * theme, the theme converter turns a key into that colour, and EventToCommandBehavior runs a
 * command found by a binding path when its event fires.
 */
using System;
using LorleVo.Behavior;
using LorleVo.Converters;
using LorleVo.Enums;
using LorleVo.Theme;
using Xamarin.Forms;
using Xunit;

namespace TransApp.Tests
{
    public class LorleVoTests
    {
        /// <summary>
        /// The controls' static property defaults read the theme while their types initialize.
        /// </summary>
        [Fact]
        public void ThemeHoldsAColourForEveryKey()
        {
            foreach (ThemeColor key in Enum.GetValues(typeof(ThemeColor)))
            {
                Assert.True(BaseControl.BaseTheme.ContainsKey(key), key.ToString());
                // The stored hex string must parse to a real colour, not Color.Default.
                Assert.NotEqual(Color.Default, Color.FromHex(BaseControl.BaseTheme[key]));
            }
        }

        [Fact]
        public void ThemeConverterGivesTheKeysColour()
        {
            var converter = new ByThemeColorConverter();

            Assert.Equal(Color.FromHex(BaseControl.BaseTheme[ThemeColor.ErrorColor]), converter.Convert(ThemeColor.ErrorColor, typeof(Color), null, null));
        }

        [Fact]
        public void EventRunsTheCommandOfThePagesBindingContext()
        {
            object received = null;
            var page = new { Changed = new Command<string>(text => received = text) };
            var behavior = new EventToCommandBehavior { EventName = "TextChanged", CommandParameter = "month" };
            // The command is bound only by its path. It resolves through the binding context of
            // the entry the behavior is attached to.
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, "Changed");
            var entry = new Entry { BindingContext = page };
            entry.Behaviors.Add(behavior);

            // Setting Text raises TextChanged. The assertion expects the behavior's
            // CommandParameter "month", not the new text "5".
            entry.Text = "5";

            Assert.Equal("month", received);
        }
    }
}
