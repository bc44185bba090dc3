using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Models.Account
{
    /// <summary>
    /// Login answer, on the same c/m/d wire keys as ResponseModel and AuthenData; p carries the
    /// values that fill the error text.
    /// </summary>
    public class AuthenModel
    {
        [JsonProperty("c")]
        public int Code { get; set; }

        [JsonProperty("m")]
        public string Message { get; set; }

        [JsonProperty("d")]
        public AccountModel Data { get; set; }

        [JsonProperty("p")]
        public List<JToken> Params { get; set; }
    }
}
