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

        public EmployeeProofProcessingPage()
        {
            // Builds the compiled XAML tree; named elements like NavBar and lblType stay null
            // until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
