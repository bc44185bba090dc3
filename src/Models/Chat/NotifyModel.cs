/*
 * Notification record that ties a numeric notification id and a game id to its message text.
 */
namespace Assets.Scripts.Models.Chat
{
    public class NotifyModel
    {
        public long NotificationID { set; get; }

        public int GameID { set; get; }
            
        public string Message { set; get; }
    }
}
