/*
 * Error reply with an int c, a string m and a list p of JToken. Because p holds JToken values, it
 * can carry any JSON type, and callers convert each item themselves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Models.PokerTournament
{
    public class ErrorMessage
    {
        public int c { get; set; }
        public String m { get; set; }
        public List<JToken> p { get; set; }
    }
}
