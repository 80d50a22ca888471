using System;
using System.Runtime.CompilerServices;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using Microsoft.AppCenter.Analytics;
using TransApp.Base;
using TransApp.Interfaces;
using TransApp.Model;
using TransApp.Resources;
using TransApp.ViewComponents;
using TransApp.Views.ViewComponents;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlFilePath("Views/EmployeePersona/EmployeeLoadOrTripAttachmentPage.xaml")]
    public partial class EmployeeLoadOrTripAttachmentPage : BaseContentPage
    {
        private readonly EmployeeLoadOrTripAttachmentViewModel _viewModel;


        public EmployeeLoadOrTripAttachmentPage()
        {
            // Under a test project the page skips XAML loading and view model resolution, so
            // _viewModel stays unset.
            if (!App.IsTestProject)
            {
                InitializeComponent();

                // The bound view model is kept in a field so header taps reach the same instance.
                BindingContext = _viewModel = IocHelper.Resolve<EmployeeLoadOrTripAttachmentViewModel>();
            }
        }

        /// <summary>
        /// Wire only to a StackLayout whose BindingContext is an AttachmentGroup.
        /// </summary>
        public void Handle_HeaderSelectTapped(object sender, EventArgs e)
        {
            var attGroup = (sender as StackLayout).BindingContext as AttachmentGroup;
            _viewModel.OnHeaderSelectClicked(attGroup);
        }
    }
}
