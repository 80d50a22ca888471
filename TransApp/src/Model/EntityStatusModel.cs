/*
 * Deserialization target holding four strings about an entity's state: operational status, derived
 * type, user type and driver assignment status.
 */
using Newtonsoft.Json;

namespace TransApp.Model
{
    public class EntityStatusModel
    {
        [JsonProperty("operationalStatus")]
        public string OperationalStatus { get; set; }
        [JsonProperty("derivedType")]
        public string DerivedType { get; set; }
        [JsonProperty("userType")]
        public string UserType { get; set; }
        [JsonProperty("driverAssignmentStatus")]
        public string DriverAssignmentStatus { get; set; }
    }
}
