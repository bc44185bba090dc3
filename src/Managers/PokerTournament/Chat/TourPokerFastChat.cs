/*
 * A quick-phrase button: clicking it sends its own label text through
 * TourPokerChatManager.SendChatMessage, so the manager's closing rule for phrases applies.
 */
namespace Assets.Scripts.Managers.PokerTournament.Chat
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TourPokerFastChat : MonoBehaviour
    {
        public Text Content;
        private Button _btnSend;

        private void Awake()
        {
            _btnSend = GetComponent<Button>();
        }

        private void Start()
        {
            _btnSend.onClick.AddListener(() => { TourPokerChatManager.Instance.SendChatMessage(Content.text); });
        }
    }
}
