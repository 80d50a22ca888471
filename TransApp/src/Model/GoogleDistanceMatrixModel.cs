/*
 * Plain Newtonsoft.Json binding targets for a distance-matrix style response. The top-level object
 * holds origin and destination address lists, a status string, and rows that each carry a list of
 * Element values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TransApp.Model
{
    public class Row
    {
        [JsonProperty("elements")]
        public IList<Element> Elements { get; set; }
    }

    public class GoogleDistanceMatrixModel
    {
        [JsonProperty("destination_addresses")]
        public IList<string> Destination_addresses { get; set; }

        [JsonProperty("origin_addresses")]
        public IList<string> Origin_addresses { get; set; }

        [JsonProperty("rows")]
        public IList<Row> Rows { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
