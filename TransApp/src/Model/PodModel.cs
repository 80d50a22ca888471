/*
 * Bindable POD exception code holding a code, a description and display state.
 * TranslatedDescription maps four known descriptions to Rx resource values, and the IconPath and
 * BackgroundColor setters replace null with defaults. ShipmentPodExceptionCodes reuses all of this
 * unchanged.
 */
using System;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.Model
{
    public class PodExceptionCodes : BindableBase
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string TranslatedDescription
        {
            get
            {
                // Spaces are stripped before matching, so "POD delivered damaged" becomes
                // PODdelivereddamaged and matches; matching stays case-sensitive, so "POD
                // Delivered Damaged" does not and returns Description unchanged. A null
                // Description throws at Replace.
                string description = Description.Replace(" ", "");
                switch (description)
                {
                    case "POD":
                        {
                            return TransportResource.Rx("POD");
                        }
                    case "PODdelivereddamaged":
                        {
                            return TransportResource.Rx("POD_Delivered_Damaged");
                        }
                    case "PODdeliveredover":
                        {
                            return TransportResource.Rx("POD_Delivered_Over");
                        }
                    case "PODdeliveredshort":
                        {
                            return TransportResource.Rx("POD_Delivered_short");
                        }
                    default:
                        return Description;
                }
            }
        }

        string _iconPath;
        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                // A null icon is stored as ImageConstants.Radio_Empty, so the getter returns null
                // only before the first assignment.
                if (value != null)
                    SetProperty(ref _iconPath, value);
                else
                    SetProperty(ref _iconPath, ImageConstants.Radio_Empty);
            }
        }

        string _backGroundColor;
        public string BackgroundColor
        {
            get { return _backGroundColor; }
            set
            {
                // Null falls back to the hex form of the app's SurfaceColor resource, which needs
                // Application.Current to be set and to hold a Color under that key.
                if (value != null)
                    SetProperty(ref _backGroundColor, value);
                else
                    SetProperty(ref _backGroundColor, GenericHelper.GetHexString((Color)Xamarin.Forms.Application.Current.Resources["SurfaceColor"]));

            }
        }
    }
    /// <summary>
    /// Adds no members; a distinct type with the same behavior.
    /// </summary>
    public class ShipmentPodExceptionCodes : PodExceptionCodes
    {

    }
}
