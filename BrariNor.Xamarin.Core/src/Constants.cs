namespace BrariNor.Xamarin.Core
{
    public static class Constants
    {
        /// <summary>
        /// Address of the registration server; the app sets it at start-up.
        /// </summary>
        public static string BASE_URL { get; set; }
    }
}
