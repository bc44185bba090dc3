/*
 * Turn state: the acting account, its default action, and the allowed actions, each with a Min and
 * a Max.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class PokerState
    {
        public long                     Account        { set; get; }
        public PokerActions             DefautAction   { set; get; }
        public List<PokerActionDetail>  Actions        { set; get; }
    }
}
