namespace TransApp.Model.HomePage
{
    /// <summary>
    /// A stop's position and name for the route maps.
    /// </summary>
    public class StopLocation
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string title { get; set; }
    }
}
