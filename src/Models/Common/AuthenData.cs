/*
 * Authentication reply read from the JSON keys c, m and d, where d is taken as a single 64-bit
 * integer.
 */
using Newtonsoft.Json;

namespace Assets.Scripts.Models.Common
{
    public class AuthenData
    {
        [JsonProperty("c")]
        public int Code { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("d")]
        public long Data { set; get; }
    }
}
