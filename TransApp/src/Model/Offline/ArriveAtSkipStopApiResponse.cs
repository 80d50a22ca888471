namespace TransApp.Model.Offline
{
    /// <summary>
    /// The answer to returning to a skipped stop.
    /// </summary>
    public class ArriveAtSkipStopApiResponse
    {
        public string Message { get; set; }
    }
}
