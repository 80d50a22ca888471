using Xamarin.Forms;

namespace LorleVo.CustomRenderer
{
    /// <summary>
    /// The entry of TextFieldComponent; the platform renderer draws it without a native border.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
