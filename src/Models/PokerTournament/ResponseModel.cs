/*
 * Generic reply carrying an int code under JSON key c and a message under m.
 */
using Newtonsoft.Json;

namespace Assets.Scripts.Models.PokerTournament
{
    public class ResponseModel
    {
        [JsonProperty("c")]
        public int Code { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }
    }
}
