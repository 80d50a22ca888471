/*
 * Checks the converter that maps a deletion-selection flag to opacity: true yields 0.7, which dims
 * the item, and false yields full opacity 1.
 */
using System.Globalization;
using TransApp.Converters;
using Xunit;

namespace TransApp.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void SelectedAttachmentIsDimmedForDeletion()
        {
            var converter = new DeleteSelectionToOpacityConverter();

            Assert.Equal(0.7, converter.Convert(true, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(1, converter.Convert(false, typeof(double), null, CultureInfo.InvariantCulture));
        }
    }
}
