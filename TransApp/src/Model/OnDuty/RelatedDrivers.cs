using System.Collections.Generic;
using Xamarin.Forms;

namespace TransApp.Model.OnDuty
{
    /// <summary>
    /// The team or relay drivers of the on-duty entity (lowercase JSON names).
    /// </summary>
    public class RelatedDrivers
    {
        public RelatedDriversData data { get; set; }
    }

    public class RelatedDriversData
    {
        public List<AllDrivers> allDrivers { get; set; }
    }

    /// <summary>
    /// One related driver; userImage is filled on the device from the driver's photo.
    /// </summary>
    public class AllDrivers
    {
        public string driverCD { get; set; }
        public string driverName { get; set; }
        public bool isActive { get; set; }
        public ImageSource userImage { get; set; }
    }

    /// <summary>
    /// The answer to a driver swap; message is "DRIVER_SWAP_SUCESS" when it went through.
    /// </summary>
    public class RelatedDriverApiResponse
    {
        public string message { get; set; }
    }
}
