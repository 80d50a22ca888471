using System.Collections.Generic;

namespace TransApp.Model
{
    /// <summary>
    /// Envelope of the transport API's answers: Message is "SUCCESS" when the call went through,
    /// Details holds the server's reasons otherwise, and Data the payload, which callers read
    /// back from its JSON text (Data.ToString()).
    /// </summary>
    public class ApiResponse
    {
        public string Message { get; set; }
        public List<string> Details { get; set; }
        public object Data { get; set; }
    }
}
