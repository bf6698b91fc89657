/*
 * Maps a JSON object's lowercase "action" and "data" keys onto two string properties through
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace BrameTix.Mobile.Controls.Events
{
    public class ActionResponse
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
