using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Base;
using TransApp.Views;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Resources.Styles;

namespace TransApp.Views.Pages
{
	public partial class SelectDockCommitmentSlotPage : BaseContentPage
	{
	}
}
