using System;

namespace BrariNor.Xamarin.Core.Model.CPSTime
{
    public class CPSRequestModel
    {
        public string CustomerCode { get; set; }
        public string ProductCode { get; set; }
        public string Attribute { get; set; }
    }

    public class CPSResponseModel
    {
        /// <summary>
        /// When the customer's configuration last changed on the server.
        /// </summary>
        public DateTime LastUpdatedTime { get; set; }
    }
}
