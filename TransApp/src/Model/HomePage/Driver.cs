namespace TransApp.Model.HomePage
{
    /// <summary>
    /// A driver assigned to a load or trip. DricerCD is the driver code as the API spells it.
    /// </summary>
    public class Driver
    {
        public string DricerCD { get; set; }
        public string DriverName { get; set; }
        public string LicNum { get; set; }
    }
}
