/*
 * Controls the card table backdrop. It swaps the background between the VIP and normal sprites and
 * fills up to four room info rows. It also plays named animator states for the model and the card
 * split, each called after Stop and started from its beginning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.CommonCardGame
{
    public class CardGameBackgroundManager : BSingleton<CardGameBackgroundManager>
    {
        public Animator AnimatorController;

        [SerializeField]
        public Sprite BgVipSprite;
        [SerializeField]
        public Sprite BgNormalSprite;
        public Image ImgBackGround;

        public Button BtnClickModel1;
        public Button BtnClickModel2;

        public Text TxtInfo1;
        public Text TxtInfo2;
        public Text TxtInfo3;
        public Text TxtInfo4;

        private void Start()
        {
        }

        private void OnDisable()
        {
            Stop();
        }

        public void SetBackGround(bool isVip)
        {
            ImgBackGround.sprite = isVip ? BgVipSprite : BgNormalSprite; 
        }

        /// <summary>
        /// Null or empty rows keep their current text, so a row cannot be cleared through this
        /// method.
        /// </summary>
        public void MappingRoomInfo(string row1 = "", string row2 = "", string row3 = "", string row4 = "")
        {
            if (!string.IsNullOrEmpty(row1))
            {
                TxtInfo1.text = row1;
            }
            if (!string.IsNullOrEmpty(row2))
            {
                TxtInfo2.text = row2;
            }
            if (!string.IsNullOrEmpty(row3))
            {
                TxtInfo3.text = row3;
            }
            if (!string.IsNullOrEmpty(row4))
            {
                TxtInfo4.text = row4;
            }
        }

        public void OnClickModel()
        {
            Stop();
            // Layer -1 lets the Animator find the layer holding the named state. Time 0 restarts
            // the state even when it is already playing.
            AnimatorController.Play("Model_Click", -1, 0);
        }

        public void OnIdle()
        {
            Stop();
            AnimatorController.Play("Model_Idle", -1, 0);
        }

        public void OnSlpitCardPhare1()
        {
            Stop();
            AnimatorController.Play("SplitCard_Pharse1", -1, 0f);
        }

        public void OnSlpitCardPhare2()
        {
            Stop();
            AnimatorController.Play("SplitCard_Pharse2", -1, 0f);
        }

        public void OnInvite()
        {
            Stop();
            AnimatorController.Play("Model_Invite", -1, 0);
        }

        public void Stop()
        {
            AnimatorController.StopPlayback();
        }
    }
}
