using System;
using TransApp.Base;
using TransApp.Model;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{

    /// <summary>
    /// 
    ///     A Xamarin Page where Employees can add images after or during their service event
    /// 
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeProofProcessingPage : BaseContentPage
    {
        #region Constructors

        private readonly EmployeeProofProcessingViewModel _viewModel;

        public EmployeeProofProcessingPage(EmployeeProofProcessingViewModel viewModel)
        {
            // Builds the page in code; named elements like NavBar and lblType stay null until
            // this runs.
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// The header's select label switches its group's documents into or out of selection.
        /// </summary>
        private void Handle_HeaderSelectTapped(object sender, EventArgs e)
        {
            if ((sender as BindableObject)?.BindingContext is AttachmentGroup group)
            {
                _viewModel.OnHeaderSelectClicked(group);
            }
        }

        #endregion
    }
}
