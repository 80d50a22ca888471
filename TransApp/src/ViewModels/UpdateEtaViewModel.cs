/*
 * Defines a view model that adds no members of its own to UpdateETABaseViewModel beyond a
 * constructor.
 */
using BrariNor.Xamarin.Core;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using TransApp.DataManager.Interfaces;
using TransApp.Services.Interfaces;
using TransApp.ViewModels.Common;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    public class UpdateEtaViewModel : UpdateETABaseViewModel
    {
        /// <summary>
        /// Passes both dependencies straight to the base constructor and does nothing else.
        /// </summary>
        public UpdateEtaViewModel(IOnDutyDataAccess onDutyDataAccess, IGeoLocationService geoLocationService) : base(onDutyDataAccess, geoLocationService)
        {
        }
    }
}
