/*
 * Best-hand description: card values grouped as nested int lists, plus a FamilyName that
 * PlayerModel.CompareTo sorts by.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.PokerTournament
{
    public class HandInfo
    {
        public List<List<int>> CardValues { set; get; }
        public FamilyName Name { set; get; }
    }
}
