using System.Linq;
using TransApp.Model;
using TransApp.Utility;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels
{
    /// <summary>
    /// The driver's search. The result list (DriverSearchItemsListView) opens the tapped load or
    /// trip itself; a tap counts here, so a second tap while the first one navigates is ignored.
    /// </summary>
    public class DriverBasicSearchViewModel : BasicSearchBaseViewModel
    {
        public DriverBasicSearchViewModel()
        {
            SelectedItemClickCommand = new TrackCommand<Assignment>(this, _ => numberOfTapped++);
        }

        public int NumberofClick => numberOfTapped;

        public LoadModel DriverSearchLoad => new LoadModel { Assignments = SearchedAssignments?.ToList() };
    }
}
