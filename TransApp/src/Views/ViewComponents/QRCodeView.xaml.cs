/*
 * Content view that builds its XAML layout, binds to a UserProfileViewModel resolved through
 * IocHelper, and hides itself when its close icon is clicked.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodeView : ContentView
    {
        public QRCodeView()
        {
            // In test runs the view gets no layout and no binding context.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                BindingContext = IocHelper.Resolve<UserProfileViewModel>();
            }
        }

        #region UI Events
        void CloseIcon_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only hides the view; the binding context is kept, so setting IsVisible back to true
            // shows the same content.
            IsVisible = false;
        }
        #endregion
    }
}
