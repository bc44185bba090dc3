/*
 * Holds two string properties with no JSON attributes, so name-based serializers use a and n as
 * the keys.
 */
namespace Assets.Scripts.Models.Chat
{
    public class ChatUser
    {
        public string a { set; get; }
        public string n { set; get; }
    }
}
