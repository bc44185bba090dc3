/*
 * Drives the lobby screen: Awake finds child objects by fixed hierarchy paths and wires the button
 * listeners, Show picks the login panel or the lobby panel from GameManager's user state, and
 * Start reopens the tournament or poker lobby when the user is already in one of those games. The
 * free-bonus button runs in a cycle. GetBonus disables it and calls the connector, and the reply
 * updates the balance, plays coin and prize animations, then calls GetTimeBonus. GetTimeBonus asks
 * the server for the remaining seconds and either starts a one-second countdown or re-enables the
 * button. Flying coins are copies of a sample coin kept in a pool and reused once inactive.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Enums;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Managers.Lobby
{
	public class LobbyController : MonoBehaviour
	{
		#region private properties

		private GameObject _objLogin;
		private GameObject _objAfterLogin;
		
		private GameObject _txtGetFree;

		private Button _btnTournament;
		private Button _btnPoker;
		private Button _btnRanking;
		private Button _btnFreeBonus;
		private Button _btnFriend;
		private Button _btnEvent;
		private Button _btnQuest;
		private Button _btnInbox;
		private Button _btnVqmm;

		private Button _btnLoginGuess;
		private Button _btnLoginFacebook;
		private Button _btnLoginMail;
		
		private GameObject _objCheckQuest;
		private GameObject _objCheckInbox;
		
		private GameObject _sampleCoin;
		private List<GameObject> _lsCoin;
		private readonly Vector3 _finnishPos = new Vector3(-205, 297, 0);
		
		private Text _txtTimeBonus;
		private Text _txtPrizeBonus;
		/// <summary>
		/// Handle of the running countdown, kept so GetTimeBonus can stop the previous countdown
		/// first; otherwise two coroutines would both tick and overwrite the timer text.
		/// </summary>
		private Coroutine _coroutine;
		
		#endregion
		
		// Use this for initialization
		void Awake ()
		{
			Init();
		}

		private void Start()
		{
			// Start runs after Awake, so Init's references are ready here; any other state or game
			// leaves the lobby as it is.
			if (GameManager.Instance.UserState == EUserState.InGame && GameManager.Instance.CurGame == EGame.PokerTournament)
			{
				ShowLobbyTournament();
			}
			else if (GameManager.Instance.UserState == EUserState.InGame && GameManager.Instance.CurGame == EGame.Poker)
			{
				ShowLobbyPoker();
			}
		}
		
		void Init()
		{
			// These paths must match the prefab hierarchy; if a child is renamed, Find returns
			// null and the following member access throws.
			_objLogin = transform.Find("Container/Login").gameObject;
			_objAfterLogin = transform.Find("Container/Lobby").gameObject;
			_lsCoin = new List<GameObject>();

			_btnTournament = _objAfterLogin.transform.Find(
				"ListGame2/ScrollView/Viewport/Content/GameTournament").GetComponent<Button>();
			_btnPoker = _objAfterLogin.transform.Find(
				"ListGame2/ScrollView/Viewport/Content/GameTexas").GetComponent<Button>();
			
			_btnFreeBonus = _objAfterLogin.transform.Find("UIBottom/BtnFreeBonus").GetComponent<Button>();
			_btnFriend = _objAfterLogin.transform.Find("UIBottom/BtnFriend").GetComponent<Button>();
			_btnVqmm = _objAfterLogin.transform.Find("UIBottom/BtnLuckyWheel").GetComponent<Button>();
			_btnQuest = _objAfterLogin.transform.Find("UIBottom/BtnQuest").GetComponent<Button>();
			_btnEvent = _objAfterLogin.transform.Find("UIBottom/BtnEvent").GetComponent<Button>();
			_btnInbox = _objAfterLogin.transform.Find("UIBottom/BtnInbox").GetComponent<Button>();
			_btnRanking = _objAfterLogin.transform.Find("UIBottom/BtnRank").GetComponent<Button>();
			
			_btnLoginFacebook = _objLogin.transform.Find("BtnLoginFacebook").GetComponent<Button>();
			_btnLoginGuess = _objLogin.transform.Find("BtnLoginGuess").GetComponent<Button>();
			_btnLoginMail = _objLogin.transform.Find("BtnLoginMail").GetComponent<Button>();
			
			// The badges are children of the buttons, so these lookups must come after the button
			// lookups.
			_objCheckQuest = _btnQuest.transform.Find("ImgCheck").gameObject;
			_objCheckInbox = _btnInbox.transform.Find("ImgCheck").gameObject;

			_txtTimeBonus = _objAfterLogin.transform.Find("UIBottom/TimeFreeBonus/TxtTime").GetComponent<Text>();
			_txtPrizeBonus = _btnFreeBonus.transform.Find("TxtPrize").GetComponent<Text>();

			_sampleCoin = _objAfterLogin.transform.Find("UIBottom/SampleCoin").gameObject;
			_txtGetFree = _btnFreeBonus.transform.Find("Txtget").gameObject;
			
			_btnVqmm.onClick.AddListener(ShowLuckyWheel);
			_btnTournament.onClick.AddListener(ShowLobbyTournament);
			_btnPoker.onClick.AddListener(ShowLobbyPoker);
			// Inbox, friend, event and quest all share ShowCooming, which only shows a message.
			_btnInbox.onClick.AddListener(ShowCooming);
			_btnRanking.onClick.AddListener(ShowRank);
			_btnFreeBonus.onClick.AddListener(GetBonus);
			_btnFriend.onClick.AddListener(ShowCooming);
			_btnEvent.onClick.AddListener(ShowCooming);
			_btnQuest.onClick.AddListener(ShowCooming);

			_btnLoginFacebook.onClick.AddListener(LoginFb);
			_btnLoginGuess.onClick.AddListener(LoginGuess);
			// The method group binds to the LobbyManager instance that exists at Awake time, so
			// LobbyManager.Instance must already be set before this object wakes.
			_btnLoginMail.onClick.AddListener(LobbyManager.Instance.ShowLogin);			
		}
	
		public void Show()
		{
			// CheckLogin runs before activation so the object appears with the correct panel
			// already chosen.
			CheckLogin();
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Kiểm tra trạng thái login
		/// </summary>
		private void CheckLogin()
		{
			//Truong hop da login
			_objAfterLogin.SetActive(GameManager.Instance.UserState != EUserState.NotLogin);
			
			//Truong hop dang not login
			_objLogin.SetActive(GameManager.Instance.UserState == EUserState.NotLogin);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		#region Xử lý dữ liệu

		private void ShowFriend()
		{
			
		}

		private void ShowRank()
		{
			LobbyManager.Instance.ShowRank();
		}

		private void ShowCheckQuest(int numQuest)
		{
			_objCheckQuest.SetActive(numQuest > 0);
		}
		
		private void ShowCheckInbox(int numInbox)
		{
			_objCheckInbox.SetActive(numInbox > 0);
		}

		private void ShowCooming()
		{
			if (GameManager.Instance.UserState == EUserState.NotLogin)
			{
				PopupManager.Instance.ShowFlashMessage("Bạn chưa đăng nhập, xin vui lòng thử lại.");
			}
			else
			{
				PopupManager.Instance.ShowFlashMessage("Cooming soon!");
			}
		}

		private void ShowLuckyWheel()
		{
			LobbyManager.Instance.ShowLuckyWheel();
		}

		/// <summary>
		/// Lấy thưởng 8h
		/// </summary>
		private void GetBonus()
		{
			// The button is disabled before the request so repeated taps cannot send a second
			// collect while the reply is pending.
			_btnFreeBonus.interactable = false;
			_txtGetFree.SetActive(false);
			GameManager.Instance.Connector.CollectTimeBonus(response =>
			{
				SoundManager.Instance.PlayDailyBonus();
				// The balance is replaced with the server's total rather than increased by
				// response.Amount.
				GameManager.AccountInfo.CoinBalance = response.Balance;
				GameManager.Instance.OnUpdateAccountSuccess();
				
				// Both coroutines run side by side, coins flying while the amount text rises.
				StartCoroutine(PrizeFly());
				StartCoroutine(PrizeFly(response.Amount));
				GetTimeBonus();
			});
		}

		/// <summary>
		/// Lấy thời gian đếm ngược bonus 8h
		/// </summary>
		public void GetTimeBonus()
		{
			// The button stays disabled until the reply arrives. If the request fails, it stays
			// disabled with empty timer text.
			_btnFreeBonus.interactable = false;
			_txtGetFree.SetActive(false);
			_btnFreeBonus.GetComponent<AnimationControl>().Stop();
			GameManager.Instance.Connector.CheckAuthenticated(response =>
			{
				//Succeed
				if (response.Code >= 0)
				{
					//Truong hop con thoi gian deo pai thuong
					if (response.Data > 0)
					{
						if(_coroutine!= null)
							StopCoroutine(_coroutine);
						
						_coroutine = StartCoroutine(IeRunTimeBonus(response.Data));
					}
					else
					{
						if(_coroutine!= null)
							StopCoroutine(_coroutine);
						
						_txtTimeBonus.text = string.Empty;
						_btnFreeBonus.interactable = true;
						_txtGetFree.SetActive(true);
						_btnFreeBonus.GetComponent<AnimationControl>().Play("Play");
					}
				}
				
				//Truong hop ko thanh công
				else
				{
					if(_coroutine!= null)
						StopCoroutine(_coroutine);
						
					_txtTimeBonus.text = string.Empty;
				}
			});
		}

		private void ShowLobbyTournament()
		{
			LobbyManager.Instance.ShowLobbyTournament();
		}
		
		private void ShowLobbyPoker()
		{
			LobbyManager.Instance.ShowLobbyPoker();
		}

		/// <summary>
		/// Login by facebook
		/// </summary>
		private void LoginFb()
		{
			if (FB.IsInitialized)
			{
				PopupManager.Instance.ShowLoading(20);
				FacebookManager.Instance.CallFbLogin();
				return;
			}

			if (FB.IsLoggedIn)
			{
				PopupManager.Instance.ShowFlashMessage("Xin đợi thoát tài khoản FB đang đăng nhập.");
				FacebookManager.Instance.CallFBLogout();
				return;
			}

			PopupManager.Instance.ShowFlashMessage("Hệ thống Facebook chưa sẵn sàng!");
		}

		/// <summary>
		/// Login by guest
		/// </summary>
		private void LoginGuess()
		{
			PopupManager.Instance.ShowLoading(20);
			GameManager.Instance.Connector.GuestLogin(LoginSuccessed, LoginFailed);
			// LoginType is set right after the request is sent, before either callback can run.
			GameManager.Instance.LoginType = ELoginType.Guess;
		}

		/// <summary>
		/// Login success
		/// </summary>
		/// <param name="accountInfo"></param>
		public void LoginSuccessed(Models.Account.AccountModel accountInfo)
		{
			// Swaps the panels directly instead of calling CheckLogin, then notifies GameManager.
			PopupManager.Instance.HideLoading();
			GameManager.AccountInfo = accountInfo;
			
			_objLogin.SetActive(false);
			_objAfterLogin.SetActive(true);
			
			GameManager.Instance.OnLoginSuccess();
		}

		/// <summary>
		/// Login failed
		/// </summary>
		/// <param name="errorMessage"></param>
		private void LoginFailed(string errorMessage)
		{
			PopupManager.Instance.HideLoading();
			PopupManager.Instance.ShowCommandMessage(errorMessage, null);
		}

		IEnumerator IeRunTimeBonus(long time)
		{
			// Counts down from a local copy with no further server checks. With time 3, the text
			// shows 3, 2 and 1 seconds, each formatted by Utils.SecondToDateTime, and the loop
			// ends after about three seconds.
			while (time > 0)
			{
				_txtTimeBonus.text = Utils.SecondToDateTime(time);				
				yield return new WaitForSeconds(1f);
				time--;
			}
			
			// Same end state as the zero-seconds branch of GetTimeBonus: the text is cleared and
			// the button re-enabled and animated.
			_txtTimeBonus.text = string.Empty;
			_btnFreeBonus.interactable = true;
			_txtGetFree.SetActive(true);
			_btnFreeBonus.GetComponent<AnimationControl>().Play("Play");
		}

		#endregion

		#region Pooling Coin

		/// <summary>
		/// Scans the pool in order and reuses the first inactive coin after resetting its local
		/// position and scale. The pool only grows. A returned coin is still inactive, so the
		/// caller must activate it before asking again, or it gets the same coin back.
		/// </summary>
		GameObject GetNewCoin()
		{
			for (int i = 0; i < _lsCoin.Count; i++)
			{
				if (!_lsCoin[i].gameObject.activeInHierarchy)
				{
					_lsCoin[i].transform.localPosition = Vector3.zero;
					_lsCoin[i].transform.localScale = Vector3.one;
					return _lsCoin[i];
				}
			}

			// New copies go under the sample's parent so local coordinates match the other coins.
			// They start inactive until MoveCoin turns them on.
			var newCoin = Instantiate(_sampleCoin);
			newCoin.transform.SetParent(_sampleCoin.transform.parent);
			newCoin.transform.localPosition = Vector3.zero;
			newCoin.transform.localScale = Vector3.one;
			newCoin.gameObject.SetActive(false);
			
			_lsCoin.Add(newCoin);
			return newCoin;
		}
		
		#region Coin Fly

		IEnumerator MoveCoin(GameObject coin, Vector3 startPos)
		{	
			coin.SetActive(true);
			// The integer overload of Random.Range excludes the max, so X falls in -120..119 and Y
			// in -35..119. For example, start (0,0) with randomX 50, randomY 80 and r 0.7 moves
			// the coin to (50,80) over 0.7 seconds, then waits 0.8 seconds.
			int randomX = Random.Range(-120, 120);
			int randomY = Random.Range(-35, 120);
			float r = Random.Range(0.5f, 1f);
			coin.transform.DOLocalMove(new Vector2(randomX + startPos.x, randomY + startPos.y), r);

			yield return new WaitForSeconds(r + 0.1f);

			// The coin makes one jump of height 10 to the fixed target over 0.5 seconds.
			// Deactivating it afterwards returns it to the pool.
			coin.transform.DOLocalJump(_finnishPos, 10, 1, 0.5f);
			
			yield return new WaitForSeconds(0.5f);
			coin.SetActive(false);
		}
		
		#endregion

		#region 8h hour prize

		IEnumerator PrizeFly()
		{
			// The button's world position is assigned to each coin and then read back as
			// localPosition, which converts it into the coin parent's space for MoveCoin.
			var startPos = _btnFreeBonus.transform.position;
			for (int i = 0; i < 10; i++)
			{
				var coin = GetNewCoin();
				coin.transform.position = startPos;
				// StartCoroutine runs MoveCoin up to its first yield at once, so the coin is
				// active before the next GetNewCoin call and is not handed out twice.
				StartCoroutine(MoveCoin(coin, coin.transform.localPosition));
			}

			yield return new WaitForSeconds(1.8f);
		}

		IEnumerator PrizeFly(long value)
		{
			_txtPrizeBonus.gameObject.SetActive(true);
			// The text starts at (0,24) and rises to (0,100) over two seconds. WaitForCompletion
			// holds the coroutine until the tween ends, and only then is the text hidden.
			_txtPrizeBonus.transform.localPosition = new Vector3(0, 24);
			_txtPrizeBonus.text = Utils.NumberGroup(value);
			yield return _txtPrizeBonus.transform.DOLocalMove(new Vector3(0, 100), 2).SetEase(Ease.InOutQuad)
				.WaitForCompletion();
			
			_txtPrizeBonus.gameObject.SetActive(false);
		}

		#endregion
		#endregion
	}
}
