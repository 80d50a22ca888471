namespace BrariNor.Xamarin.Core.Analytics
{
    /// <summary>
    /// Usage analytics: screens the user opens.
    /// </summary>
    public interface ILogAnalytics
    {
        void Setup();
        void TrackScreen(string screenName);
    }
}
