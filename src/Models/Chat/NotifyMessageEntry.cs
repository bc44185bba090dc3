/*
 * Notification entry in which PrizeValue is kept as text rather than a number, so its formatting
 * comes from whoever fills it.
 */
namespace Assets.Scripts.Models.Chat
{
    public class NotifyMessageEntry
    {
        public int     GameID     { set; get; }
        public string  UserName   { set; get; }
        public string  PrizeValue { set; get; }
    }
}
