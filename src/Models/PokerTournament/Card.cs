/*
 * Card state for the table. The only constructor takes an ordinal value, so every Card is built
 * with one. The flip, drag, number and suit properties start at their defaults.
 */
namespace Assets.Scripts.Models.PokerTournament
{
    public class Card
    {
        public Card(int ordinalValue)
        {
            this.OrdinalValue = ordinalValue;
        }

        public bool Flip { set; get; }
        public bool IsDraggable { set; get; }
        public int CardNumber { set; get; }
        public Suite CardSuite { set; get; }
        public int OrdinalValue { set; get; }
    }
}
