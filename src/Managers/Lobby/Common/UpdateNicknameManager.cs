/*
 * Lets a player set a new nickname from a panel: a button click checks the input field locally,
 * then sends it through the shared connector and handles the reply. The panel hides itself only
 * after a successful reply.
 */
using Assets.Scripts.Managers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.Common
{
    public class UpdateNicknameManager : MonoBehaviour
    {
        public InputField IfNickname;

        public Button BtnUpdateNickname;

        private void Start()
        {
            // The listener is added once in Start, so every click runs the check and then the
            // request.
            BtnUpdateNickname.onClick.AddListener(UpdateNickname);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        #region //Methods Private

        private void UpdateNickname()
        {
            if (CheckError())
            {
                GameManager.Instance.Connector.UpdateNickname(IfNickname.text, response =>
                {
                    // Any code of zero or more counts as success. Its data goes to the lobby's
                    // login-success view; a negative code shows a mapped error message and leaves
                    // the panel open.
                    if (response.Code >= 0)
                    {
                        LobbyManager.Instance.ShowLoginSuccess(response.Data);
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        PopupManager.Instance.ShowCommandMessage(Utils.GetErrorMessage(response.Code));
                    }
                });
            }
        }

        private bool CheckError()
        {
            if (string.IsNullOrEmpty(IfNickname.text))
            {
                PopupManager.Instance.ShowCommandMessage("Bạn chưa nhập tên tài khoản mới");
                return false;
            }

            // The bounds are inclusive, so 6 and 12 characters pass. A 5-character name fails and
            // the field is cleared.
            if (IfNickname.text.Length < 6 || IfNickname.text.Length > 12)
            {
                PopupManager.Instance.ShowCommandMessage("Tên tài khoản nhập sai quy tắc\nTên tài khoản tối thiểu 6 ký tự, tối đa 12 ký tự.");
                IfNickname.text = string.Empty;
                return false;
            }

            return true;
        }

        #endregion
    }
}
