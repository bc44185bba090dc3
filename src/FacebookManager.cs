/*
 * Wraps the Facebook SDK for login, logout, access-token refresh, friend invites and
 * profile-picture loading. CallFbLogin asks for read permissions, and LoginCallback hides the
 * loading popup on every outcome. On a successful Facebook login, it reads the token and user id
 * from the raw result and passes them, with FB.AppId, to the game connector. When the server
 * accepts, it stores the account and login type before notifying GameManager and LobbyManager.
 * CallFBLogout clears the connector's login flag and auth cookie, then returns to the main lobby.
 */
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby;
using Assets.Scripts.Models.Account;
using Assets.Scripts.Models.Enums;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : BSingleton<FacebookManager>
{
    private string _urlForShare;
    /// <summary>
    /// Set only when the server accepts a Facebook login; GetRewardShareFacebook logs it.
    /// </summary>
    private string _userID;
    private string _postIDShareFacebook;
    private Action _actionWhenShareSuccess;

    public void Init()
    {
        FB.Init();
    }
    public void CallFbLogin()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, LoginCallback);
    }

    /// <summary>
    /// Handles three outcomes: an SDK error, a login that did not complete, and success. The
    /// game-server login runs only in the success case.
    /// </summary>
    void LoginCallback(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error Response: " + result.Error);

            PopupManager.Instance.HideLoading();
        }
        else if (!FB.IsLoggedIn)
        {
            PopupManager.Instance.HideLoading();
        }
        else
        {
            PopupManager.Instance.HideLoading();

            // The raw JSON carries access_token and user_id. Both are used below, after the server
            // call returns.
            var fbLoginresult = JsonConvert.DeserializeObject<FBLoginResult>(result.RawResult);
            GameManager.Instance.Connector.LoginByFb(fbLoginresult.access_token, FB.AppId, string.Empty,
                (responseSuccess) =>
                {
                    GameManager.Instance.LoginType = ELoginType.Facebook;
                    GameManager.AccountInfo = responseSuccess;
                    // The avatar id is overwritten with the Facebook user id, not taken from the
                    // server response.
                    GameManager.AccountInfo.AvatarID = fbLoginresult.user_id;
                    _userID = fbLoginresult.user_id;

                    GameManager.Instance.OnLoginSuccess();

                    LobbyManager.Instance.ShowLoginSuccess(responseSuccess);
                },
                (responseFail) =>
                {
                    PopupManager.Instance.ShowCommandMessage(responseFail);
                });
        }
    }

    public void GetAccessToken(Action<string> getSuccess)
    {
        // The token starts empty, so getSuccess still runs after a failed refresh and receives an
        // empty string.
        string token = string.Empty;
        FB.Mobile.RefreshCurrentAccessToken(result =>
        {
            if (result.Error == null)
            {
                token = result.AccessToken.TokenString;
            }
            getSuccess(token);
        });
    }

    public void CallFBLogout()
    {
        FB.LogOut();
        GameManager.Instance.Connector.IsLogin = false;

        GameManager.Instance.OnLogoutSuccess();
        GameManager.Instance.Connector.AuthenCookie = null;

        LobbyManager.Instance.BackToMainLobby();
    }

    public void InviteFriend()
    {
        FB.AppRequest(
             message: "Join us to have a great time ",
             title: "TEXAS"
         );
    }

    public void GetAvatar(string faceId, Action<Sprite> getSuccess)
    {
        Sprite avatar;
        // Requests a 70 by 70 picture. The sprite rect below uses the same size, with a centered
        // pivot and 100 pixels per unit.
        FB.API("https://graph.facebook.com/" + faceId + "/picture?height=70&width=70", Facebook.Unity.HttpMethod.GET, (result =>
        {
            avatar = Sprite.Create(result.Texture, new Rect(0, 0, 70, 70), new Vector2(0.5f, 0.5f), 100);
            getSuccess(avatar);
        }));
    }

    private void GetRewardShareFacebook(string token)
    {

        Debug.Log(string.Format("token:{0},userID:{1},postID:{2}", token, _userID, _postIDShareFacebook));
    }

    public void ShareForFriend()
    {

    }
}
