/*
 * Runs a lucky-wheel popup in gem or daily mode, chosen by Type. A spin asks the game connector
 * for a result; on success a coroutine rotates the wheel to the prize slot, fades in the result
 * panels and writes the new balances into the shared account info. Confirm fades the result out
 * and flies pooled coin images to a fixed point, then refreshes the account; a daily wheel also
 * closes and reopens through the lobby. OnEnable resets the visual state on every opening.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.LuckyWheel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby.LuckyWheels
{
    public class LuckyWheelManager : MonoBehaviour
    {
        [Header("Lucky wheel type:"), SerializeField]
        public LuckyWheelType Type;
		public Button BtnClose;
		public Button BtnConfirm;
		public Button BtnSpin;
		public Image MainCircle;
		public GameObject NotifyObj;
		public GameObject ObjHighValue;
		public GameObject FooterResult;
	    public Text TxtResult;
	    public Text TxtBonus;
	    public Text TxtVip;
	    public Text TxtTotal;

	    /// <summary>
	    /// Template cloned by GetNewCoin when every pooled coin in LsCoin is busy; the clones share
	    /// its parent.
	    /// </summary>
	    public GameObject CoinSample;
	    [HideInInspector]
        public List<GameObject> LsCoin;

	    readonly Vector3 _finnishPos = new Vector3(-209, 298, 0);
    
        private void Start()
        {
            BtnClose.onClick.AddListener(Hide);
			BtnConfirm.onClick.AddListener(ResetResult);
			BtnSpin.onClick.AddListener(Spin);
        }

	    private void OnEnable()
	    {
			NotifyObj.SetActive(false);
			FooterResult.SetActive(false);
			// Every opening starts the wheel at -180 on z and re-enables spinning, because DoSpin
			// disables the button and only a gem wheel re-enables it on confirm.
			MainCircle.transform.localEulerAngles = new Vector3(0, 0, -180);
			BtnSpin.interactable = true;
			ObjHighValue.SetActive(Type == LuckyWheelType.Gem);
	    }

        public void Show()
        {
            gameObject.SetActive(true);
        }
        
	    void ResetResult()
	    {
		    StartCoroutine(FadeOut(NotifyObj.transform, 0.5f));
			StartCoroutine(PrizeFly());
		    SoundManager.Instance.PlayMoneyEff();
			if (Type == LuckyWheelType.Gem) BtnSpin.interactable = true;
	    }
        
	    void Spin()
	    {
		    SoundManager.Instance.PlaySpinButton();

		    // Only the gem wheel checks a balance first; a daily wheel spins unconditionally, and
		    // any other Type does nothing.
		    if (Type == LuckyWheelType.Gem && CheckSpinGem())
		    {
			    GameManager.Instance.Connector.SpinGemLuckyWheel(SpinDone, SpinFail);
		    }
		    else if (Type == LuckyWheelType.Daily)
		    {
			    GameManager.Instance.Connector.SpinDailyLuckyWheel(SpinDone, SpinFail);
		    }
	    }

	    bool CheckSpinGem()
	    {
		    // The check reads GoldBalance; any value below 10 blocks the spin and shows a flash
		    // message.
		    if (GameManager.AccountInfo.GoldBalance < 10)
		    {
			    PopupManager.Instance.ShowFlashMessage("Bạn không đủ Gem để quay", 3f);
			    return false;
		    }
		    return true;
	    }

	    void Hide()
	    {
			SoundManager.Instance.StopWheel();
			HideAllCoin();
			gameObject.SetActive(false);
			GameManager.Instance.OnUpdateAccountSuccess();
	    }

	    void SpinDone(LuckyWheelResult result)
	    {
		    // A negative ResponseStatus is treated as a failure even though the request itself
		    // returned.
		    if (result.ResponseStatus >= 0)
		    {
				StartCoroutine(DoSpin(result));
		    }
		    else
		    {
			    SpinFail();
		    }
	    }

	    void SpinFail()
	    {
		    PopupManager.Instance.ShowFlashMessage("Có lỗi xảy ra, vui lòng thử lại sau.", 3f);
	    }

        IEnumerator DoSpin(LuckyWheelResult result)
        {
			BtnSpin.interactable = false;
			ObjHighValue.SetActive(false);
		    SoundManager.Instance.PlayWheel();

			// -2880 is eight full turns, to which the slot offset is added, and FastBeyond360
			// keeps the tween from taking the short path; position 1 gives -2880 - 72 = -2952.
			yield return MainCircle.transform.DOLocalRotate(new Vector3(0, 0, -2880 + GetZRotation(result.Position)),5, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).WaitForCompletion();
			StartCoroutine(FadeIn(NotifyObj.transform));
			StartCoroutine(FadeIn(FooterResult.transform));
	        TxtResult.text = Utils.NumberGroup(result.PrizeValue);
	        TxtBonus.text = Utils.NumberGroup(result.PrizeValue);
            TxtVip.text = result.Level.ToString(CultureInfo.InvariantCulture);
            // The total is the prize multiplied by Level, so a prize of 500 at Level 3 shows 1500,
            // formatted by Utils.NumberGroup.
            TxtTotal.text = Utils.NumberGroup(result.PrizeValue * result.Level);

	        if (Type == LuckyWheelType.Gem)
	        {
				SoundManager.Instance.PlayWheelWinGem();
		        GameManager.AccountInfo.CoinBalance = result.CoinBalance;
				GameManager.AccountInfo.GoldBalance = result.GoldBalance;
		    }
		    else
	        {
				SoundManager.Instance.PlayWheelWinChip();
				GameManager.AccountInfo.CoinBalance = result.Balance;
	        }
			
        }

	    IEnumerator FadeIn(Transform trans, float timeOut = 1.0f)
	    {
		    trans.gameObject.SetActive(true);
		    // Only direct children are faded; an Image or Text nested deeper keeps its current
		    // alpha.
		    for (int i = 0; i < trans.childCount; i++)
		    {
			    Image image = trans.GetChild(i).GetComponent<Image>();
			    Text text = trans.GetChild(i).GetComponent<Text>();
			    if (image != null) StartCoroutine(Utils.FadeIn(image, timeOut));
			    if (text != null) StartCoroutine(Utils.FadeIn(text, timeOut));
		    }
		    yield return new WaitForSeconds(timeOut);
	    }

	    IEnumerator FadeOut(Transform trans, float timeOut = 1.0f)
	    {
		    for (int i = 0; i < trans.childCount; i++)
		    {
			    Image image = trans.GetChild(i).GetComponent<Image>();
			    Text text = trans.GetChild(i).GetComponent<Text>();
			    if (image != null) StartCoroutine(Utils.FadeOut(image, timeOut));
			    if (text != null) StartCoroutine(Utils.FadeOut(text, timeOut));
		    }
		    yield return new WaitForSeconds(timeOut);
		    trans.gameObject.SetActive(false);
	    }

	    int GetZRotation(int pos)
	    {
        // Slots are 36 degrees apart, with slot 3 at 0. Any value outside 1 to 10 falls back to 0,
        // the same angle as slot 3.
        switch (pos)
        {
            case 1: return -72;
            case 2: return -36;
            case 3: return 0;
            case 4: return -324;
            case 5: return -288;
            case 6: return -252;
            case 7: return -216;
            case 8: return -180;
            case 9: return -144;
            case 10: return -108;
            default: return 0;
        }
	    }

		IEnumerator PrizeFly()
		{
            var startPos = TxtTotal.transform.position;
            // MoveCoin activates its coin before its first yield, so the next GetNewCoin call in
            // this loop skips it and all ten coins are distinct.
            for (int i = 0; i < 10; i++)
			{
				GameObject coin = GetNewCoin();
                coin.transform.position = startPos;
                StartCoroutine(MoveCoin(coin, coin.transform.localPosition));
			}
			yield return new WaitForSeconds(2f);
			StartCoroutine(FadeOut(FooterResult.transform, 0.5f));
			GameManager.Instance.OnUpdateAccountSuccess();

			// A daily wheel closes and reopens itself through LobbyManager; a gem wheel stays open
			// for another spin.
			if (Type == LuckyWheelType.Daily)
			{
				Hide();
				LobbyManager.Instance.ShowLuckyWheel();
			}
		}

	    GameObject GetNewCoin()
	    {
		    for (int i = 0; i < LsCoin.Count; i++)
		    {
			    // A coin counts as free when it is inactive. MoveCoin deactivates it once its
			    // flight ends, and HideAllCoin deactivates every coin when the popup closes.
			    if(!LsCoin[i].gameObject.activeInHierarchy)
			    {
                    LsCoin[i].transform.localPosition = Vector3.zero;
                    LsCoin[i].transform.localScale = Vector3.one;
                    return LsCoin[i];
                }
		    }
		    GameObject coin = Instantiate(CoinSample);
		    coin.transform.SetParent(CoinSample.transform.parent);
		    coin.transform.localPosition = Vector3.zero;
		    coin.transform.localScale = Vector3.one;
		    coin.gameObject.SetActive(false);
            LsCoin.Add(coin);
            return coin;
	    }

		IEnumerator MoveCoin(GameObject coin, Vector3 startPos)
	    {
		    coin.SetActive(true);
			// Integer Range excludes its maximum, so the x offset runs from -120 to 119 and the y
			// offset from -35 to 119. The scatter lasts 0.3 to 0.7 seconds.
			int randomX = Random.Range(-120, 120);
			int randomY = Random.Range(-35, 120);
			var r = Random.Range(.3f, .7f);
			coin.transform.DOLocalMove(new Vector2(randomX + startPos.x, randomY + startPos.y), r);
			yield return new WaitForSeconds(r + 0.1f);
		    coin.transform.DOLocalJump(_finnishPos, 10, 1, .5f);
			yield return new WaitForSeconds(.5f);
		    coin.SetActive(false);
		}

	    void HideAllCoin()
	    {
	        foreach (var item in LsCoin)
	        {
                item.SetActive(false);
	        }
	    }
    }    
}
