/*
 * Chat message payload that Newtonsoft.Json maps to one-letter keys, so the JSON must use those
 * keys rather than the property names.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Scripts.Models.Chat
{
    public class ChatMessage
    {
        [JsonProperty("i")]
        public string ChanelId { set; get; }

        [JsonProperty("a")]
        public long AccountId { set; get; }

        [JsonProperty("n")]
        public string NickName { set; get; }

        [JsonProperty("c")]
        public string Content { set; get; }

        [JsonProperty("v")]
        public int Level { set; get; }

        /// <summary>
        /// JsonIgnore makes Newtonsoft skip this field in both directions. The "d" key is neither
        /// read nor written, and the value stays default(DateTime) unless code sets it.
        /// </summary>
        [JsonProperty("d")]
        [JsonIgnore]
        public DateTime CreatedDate;

        /// <summary>
        /// Skipped by Newtonsoft the same way as CreatedDate.
        /// </summary>
        [JsonProperty("l")]
        [JsonIgnore]
        public DateTime LastModifiedDate;
    }
}
