using System.Linq;
using Assets.Scripts.Managers.Lobby.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The account jobs: the logins (email, register, guest, Facebook, nickname), log out, the
    /// passwords, email security, the profile and its avatar, the time bonus and the header's
    /// sound settings, each from the lobby's own buttons against the server's stand-in.
    /// </summary>
    public class AccountTests
    {
        private const string Header = "PrebHeader(Clone)/Container/";

        private static void OpenLoginPopup(World world)
        {
            world.Shows("Login/BtnLoginMail");
            world.Click("BtnLoginMail");
        }

        private static string Sprite(string image) => Player.Host.Find<Image>(image).sprite.name;

        /// <summary>
        /// The popup closes, the header shows the account, the answer's cookie goes on later
        /// requests, and the next opening of the popup is pre-filled with the username; the
        /// password is not kept.
        /// </summary>
        [Fact]
        public void LogsInWithEmail()
        {
            using var world = new World();
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Shows("TxtXXBalance: 500.000");
            world.Shows("TxtGoldBalance: 20");
            Assert.Equal("VipSprite1", Sprite("Info/BtnVip"));
            Assert.DoesNotContain(world.Screen, l => l.Contains("PopupLoginEmail"));
            var form = world.Requests("/id/api/Account/Authentication").Single()["form"];
            Assert.Equal("secret1", (string)form["password"]);
            Assert.Equal("e52d98c459819a11775936d8dfbb7929", (string)form["passwordMD5"]);
            world.Until(() => world.Requests("/id/api/Account/CheckAuthenticated").Any());
            Assert.All(world.Requests("/id/api/Account/GetAccountBalance"), r => Assert.False(string.IsNullOrEmpty((string)r["cookie"])));

            world.Click("BtnSetting");
            world.Click("BtnLogout");
            world.Shows("Login/BtnLoginMail");
            world.Click("BtnLoginMail");
            world.Shows("InputAccountName: [input] tester01");
            Assert.Contains(world.Screen, l => l.EndsWith("InputPassword: [input] "));
            Assert.DoesNotContain("secret1", System.IO.File.ReadAllText(System.IO.Path.Combine(world.DataPath, "playerprefs.json")));
        }

        /// <summary>A refused login shows the code's message and logs nobody in.</summary>
        [Fact]
        public void RefusedLoginShowsTheMessageOfItsCode()
        {
            using var world = new World();
            world.Answer("POST /id/api/Account/Authentication", new { c = -2, m = "" });
            world.LogIn("wrong");
            world.Shows("PopupCommand(Clone)/TxtContent: Tài khoản hoặc mật khẩu không đúng");
            Assert.Contains(world.Screen, l => l.EndsWith("PopupLoginEmail(Clone)/BtnLogin: (button)"));
            Assert.DoesNotContain(world.Screen, l => l.Contains(Header));
        }

        private static void Register(World world, string user, string nick, string pass, string again)
        {
            world.Type("PopupRegister(Clone)/InputAccountName", user);
            world.Type("InputPlayerName", nick);
            world.Type("PopupRegister(Clone)/InputPassword", pass);
            world.Type("InputConfirmPassword", again);
            world.Type("InputCaptcha", "AB12");
            world.Click("PopupRegister(Clone)/BtnRegister");
        }

        /// <summary>The captcha shows and its token goes back with a good form, which logs in.</summary>
        [Fact]
        public void Registers()
        {
            using var world = new World();
            OpenLoginPopup(world);
            world.Click("BtnRegister");
            world.Shows("ImgCaptcha: [image 100x40]");
            Register(world, "newplayer", "newplayer", "pass12", "pass12");
            world.Shows("TxtName: newplayer");
            Assert.DoesNotContain(world.Screen, l => l.Contains("PopupRegister"));
            var form = world.Requests("/id/api/Account/CreateAccount").Single()["form"];
            Assert.Equal("captcha-token-1", (string)form["verify"]);
            Assert.Equal("AB12", (string)form["captcha"]);
            Assert.Equal("newplayer", (string)form["nickname"]);
        }

        /// <summary>
        /// Each bad form is refused with its message and nothing is sent; a refused answer shows
        /// its message and loads a new captcha.
        /// </summary>
        [Fact]
        public void RegisterRefusesBadFormsAndRenewsTheCaptchaAfterARefusal()
        {
            using var world = new World();
            OpenLoginPopup(world);
            world.Click("BtnRegister");
            world.Shows("ImgCaptcha: [image");
            void Refused(string user, string nick, string pass, string again, string message)
            {
                Register(world, user, nick, pass, again);
                Assert.Contains(world.Screen, l => l.Contains("TxtContent: " + message));
            }
            Refused("", "newplayer", "a", "a", "Bạn chưa nhập tên đăng nhập");
            Refused("newplayer", "", "a", "a", "Bạn chưa nhập tên nhân vật");
            Refused("newplayer", "short", "a", "a", "Tên tài khoản nhập sai quy tắc");
            Refused("newplayer", "nickname_13ch", "a", "a", "Tên tài khoản nhập sai quy tắc");
            Refused("newplayer", "newplayer", "a", "b", "Mật khẩu không khớp nhau");
            Assert.Empty(world.Requests("/id/api/Account/CreateAccount"));

            world.Answer("POST /id/api/Account/CreateAccount", new { c = -3, m = "" });
            Register(world, "newplayer", "newplayer", "a", "a");
            world.Shows("TxtContent: Tài khoản đã tồn tại");
            world.Until(() => world.Requests("/id/api/Captcha/Get").Count == 2);
            Assert.Contains(world.Screen, l => l.EndsWith("InputCaptcha: [input] "));
            Assert.DoesNotContain(world.Screen, l => l.Contains(Header));
        }

        /// <summary>
        /// The device logs in as a guest; the settings then offer neither change of password nor
        /// email security, which are for email logins only. An account registered after the guest
        /// logs out has both.
        /// </summary>
        [Fact]
        public void LogsInAsGuestWithoutEmailOnlySettings()
        {
            using var world = new World();
            world.Shows("Login/BtnLoginGuess");
            world.Click("BtnLoginGuess");
            world.Shows("TxtName: guest1003");
            var form = world.Requests("/id/api/Mobile/Authentication").Single()["form"];
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)form["deviceId"]);
            Assert.Equal(SystemInfo.deviceName, (string)form["devicename"]);
            world.Click("BtnSetting");
            Assert.Contains(world.Screen, l => l.EndsWith("Content/BtnChangePass: (button, disabled)"));
            Assert.DoesNotContain(world.Screen, l => l.Contains("BtnSecurity"));

            world.Click("BtnLogout");
            OpenLoginPopup(world);
            world.Click("BtnRegister");
            world.Shows("ImgCaptcha: [image 100x40]");
            Register(world, "newplayer", "newplayer", "pass12", "pass12");
            world.Shows("TxtName: newplayer");
            world.Click("BtnSetting");
            Assert.Contains(world.Screen, l => l.EndsWith("Content/BtnChangePass: (button)"));
            Assert.Contains(world.Screen, l => l.EndsWith("Content/BtnSecurity: (button)"));
        }

        /// <summary>The sign-in's token logs in, with the Facebook user id as the avatar id.</summary>
        [Fact]
        public void LogsInWithFacebook()
        {
            using var world = new World();
            world.Shows("Login/BtnLoginFacebook");
            world.Click("BtnLoginFacebook");
            world.Shows("TxtName: fbplayer");
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
            var form = world.Requests("/id/api/Mobile/FacebookLogin").Single()["form"];
            Assert.False(string.IsNullOrEmpty((string)form["accesstoken"]));
            Assert.Equal(SystemInfo.deviceUniqueIdentifier.Substring(0, 15), GameManager.AccountInfo.AvatarID);
        }

        /// <summary>
        /// A login without a nickname asks for one; an empty one and one of a wrong length are
        /// refused, a good one logs in with the cookie of its answer.
        /// </summary>
        [Fact]
        public void AsksForANicknameAndLogsIn()
        {
            using var world = new World();
            world.Answer("POST /id/api/Account/Authentication", new { c = -10033, m = "" });
            world.LogIn();
            world.Shows("PopupUpdateNickname(Clone)/IfNickname");
            world.Click("BtnUpdateNickname");
            world.Shows("TxtContent: Bạn chưa nhập tên tài khoản mới");
            world.Type("IfNickname", "abcde");
            world.Click("BtnUpdateNickname");
            world.Shows("TxtContent: Tên tài khoản nhập sai quy tắc");
            world.Shows("IfNickname: [input] ");
            Assert.Empty(world.Requests("/id/api/Account/UpdateNickName"));

            world.Type("IfNickname", "nickname05");
            world.Click("BtnUpdateNickname");
            world.Shows("TxtName: nickname05");
            Assert.Equal("nickname05", (string)world.Requests("/id/api/Account/UpdateNickName").Single()["form"]["nickname"]);
            world.Until(() => world.Requests("/id/api/Account/GetAccountBalance").Any());
            Assert.All(world.Requests("/id/api/Account/GetAccountBalance"), r => Assert.False(string.IsNullOrEmpty((string)r["cookie"])));
        }

        /// <summary>
        /// Logging out calls the server with the cookie and returns to the login panel with the
        /// header hidden; after a Facebook login it logs out of the sign-in instead.
        /// </summary>
        [Fact]
        public void LogsOut()
        {
            using var world = new World();
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnSetting");
            world.Click("BtnLogout");
            world.Shows("Login/BtnLoginGuess");
            world.Until(() => world.Requests("/id/api/Account/Logout").Count == 1);
            Assert.False(string.IsNullOrEmpty((string)world.Requests("/id/api/Account/Logout")[0]["cookie"]));
            Assert.DoesNotContain(world.Screen, l => l.Contains(Header));

            world.Click("BtnLoginFacebook");
            world.Shows("TxtName: fbplayer");
            world.Click("BtnSetting");
            world.Click("BtnLogout");
            world.Shows("Login/BtnLoginGuess");
            Assert.False(Facebook.Unity.FB.IsLoggedIn);
            Assert.Single(world.Requests("/id/api/Account/Logout"));
            Assert.DoesNotContain(world.Screen, l => l.Contains(Header));
        }

        /// <summary>
        /// Step 1 needs every field and mails the code; step 2 needs the new password twice alike
        /// and resets it.
        /// </summary>
        [Fact]
        public void ResetsAForgottenPassword()
        {
            using var world = new World();
            OpenLoginPopup(world);
            world.Click("BtnForgetPass");
            world.Shows("Captcha: [image 100x40]");
            world.Type("IfUserName", "tester01");
            world.Type("IfEmail", "tester01@example.com");
            world.Click("BtnGetOtp");
            world.Shows("TxtMessage: Bạn chưa điền đầy đủ thông tin");
            Assert.Empty(world.Requests("/id/api/Account/SendEmailResetPass"));
            world.Type("IfVerify", "AB12");
            world.Click("BtnGetOtp");
            world.Shows("TxtEmail: tester01@example.com");
            Assert.Equal("tester01", (string)world.Requests("/id/api/Account/SendEmailResetPass").Single()["form"]["acName"]);

            world.Type("IfOtp", "123456");
            world.Type("IfNewpassword", "newpass1");
            world.Type("IfReNewpassword", "newpass2");
            world.Type("IfVerifyStep2", "CD34");
            world.Click("BtnResetPass");
            world.Shows("TxtMessage: Mật khẩu nhập lại không đúng");
            world.Type("IfReNewpassword", "newpass1");
            world.Click("BtnResetPass");
            world.Shows("TxtContent: Đổi mật khẩu thành công, mời bạn đăng nhập lại bằng mật khẩu mới");
            var form = world.Requests("/id/api/Account/ResetPassByEmail").Single()["form"];
            Assert.Equal("123456", (string)form["Otp"]);
            Assert.Equal("newpass1", (string)form["Password"]);
            Assert.Equal("tester01@example.com", (string)form["Email"]);
        }

        /// <summary>
        /// A missing field, a new password equal to the current one and a re-entry that differs
        /// are refused; a good change is sent, shown and logs out.
        /// </summary>
        [Fact]
        public void ChangesThePassword()
        {
            using var world = new World();
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnSetting");
            world.Click("BtnChangePass");
            world.Shows("PopupChangePass(Clone)/Captcha: [image 100x40]");
            void Update(string current, string next, string again, string message)
            {
                world.Type("IfCurrPass", current);
                world.Type("IfNewPass", next);
                world.Type("IfReEnterPass", again);
                world.Click("BtnUpdate");
                world.Shows("TxtContent: " + message);
            }
            Update("secret1", "newpass1", "", "Bạn chưa nhập đủ thông tin");
            world.Type("IfCaptcha", "AB12");
            Update("secret1", "secret1", "secret1", "Mật khẩu mới không được trùng với mật khẩu hiện tại");
            Update("secret1", "newpass1", "newpass2", "Nhập lại mật khẩu không chính xác");
            Assert.Empty(world.Requests("/id/api/Account/ChangePassword"));
            Update("secret1", "newpass1", "newpass1", "Đổi mật khẩu thành công, mời bạn đăng nhập lại!");
            var form = world.Requests("/id/api/Account/ChangePassword").Single()["form"];
            Assert.Equal("newpass1", (string)form["NewPassword"]);
            Assert.Equal("captcha-token-1", (string)form["verify"]);
            world.Shows("Login/BtnLoginMail");
            Assert.Single(world.Requests("/id/api/Account/Logout"));
        }

        private static void OpenSecurity(World world)
        {
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnSetting");
            world.Click("BtnSecurity");
        }

        /// <summary>A verified email is shown and changed for a new one with a mailed code.</summary>
        [Fact]
        public void ChangesTheVerifiedEmail()
        {
            using var world = new World();
            OpenSecurity(world);
            world.Shows("PopupSecurity(Clone)/TxtEmail: tester01@example.com");
            world.Click("BtnChange");
            world.Type("IfNewEmail", "new@example.com");
            world.Click("BtnSendOtp");
            world.Shows("IfOtp: [input]");
            Assert.Single(world.Requests("/id/api/Account/ReSendEmailOTP"));
            world.Type("IfOtp", "111111");
            world.Click("BtnVerify");
            world.Until(() => world.Requests("/id/api/Account/GetProfile").Count == 2);
            var form = world.Requests("/id/api/Account/ChangeEmail").Single()["form"];
            Assert.Equal("new@example.com", (string)form["Email"]);
            Assert.Equal("111111", (string)form["Otp"]);
        }

        /// <summary>
        /// An account without email adds one (an empty one is refused) and verifies it; a code
        /// answered -7 shows its message.
        /// </summary>
        [Fact]
        public void AddsAnEmailAndRefusesAWrongCode()
        {
            using var world = new World();
            world.Answer("GET /id/api/Account/GetProfile", new { AccountID = 1001, Nickname = "tester01", Avatar = "1", Level = 2, Email = (string)null });
            world.Answer("POST /id/api/Account/VerifyEmail", new { c = -7, m = "" });
            OpenSecurity(world);
            world.Shows("PopupSecurity(Clone)/IfEmail: [input]");
            world.Click("BtnSendOtp");
            world.Shows("TxtMessage: Bạn chưa nhập email");
            world.Type("PopupSecurity(Clone)/IfEmail", "me@example.com");
            world.Click("BtnSendOtp");
            world.Shows("PopupSecurity(Clone)/TxtEmail: me@example.com");
            Assert.Equal("me@example.com", (string)world.Requests("/id/api/Account/UpdateEmail").Single()["form"]["Email"]);
            world.Type("IfOtp", "000000");
            world.Click("BtnVerify");
            world.Shows("TxtContent: Mã OTP không hợp lệ");
            Assert.Equal("000000", (string)world.Requests("/id/api/Account/VerifyEmail").Single()["form"]["Otp"]);
        }

        /// <summary>The profile shows the account and the statistics of its id, and closes; an
        /// address without two dot-separated parts is hidden whole.</summary>
        [Fact]
        public void ShowsTheProfile()
        {
            using var world = new World();
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnProfile");
            world.Shows("TxtWinRate: 35%");
            Assert.Equal("?accountID=1001", (string)world.Requests("/gameapi/api/common/GetGameProfile").Single()["query"]);
            var screen = world.Screen;
            foreach (var shown in new[] { "TxtNickname: tester01", "TxtDateCreate: Ngày tham gia: 15/01/2026", "TxtIp: IP:203.0.***.***",
                "TxtBiggestWin: 1.250.000", "TxtRank: 17", "TxtFreFlop: 25%", "TxtTotalgame: 20" })
            {
                Assert.Contains(screen, l => l.EndsWith("PopupProfile(Clone)/" + shown));
            }
            world.Click("PopupProfile(Clone)/BtnClose");
            Assert.DoesNotContain(world.Screen, l => l.Contains("PopupProfile"));

            world.Answer("GET /gameapi/api/common/GetGameProfile", new { RegistrationIP = "2001:db8::1", MaxPrize = 2000000, TotalSession = 0 });
            world.Click("BtnProfile");
            world.Shows("TxtBiggestWin: 2.000.000");
            Assert.Contains(world.Screen, l => l.EndsWith("PopupProfile(Clone)/TxtIp: IP:***"));
        }

        /// <summary>The last avatar picked (the toggles share a group, also below one ticked before) is
        /// sent and then shows in the header and the profile.</summary>
        [Fact]
        public void ChangesTheAvatar()
        {
            using var world = new World();
            world.LogIn();
            world.Shows("TxtName: tester01");
            world.Click("BtnProfile");
            world.Shows("TxtWinRate");
            world.Click("BtnAvatar");
            world.Shows("TgAvatars1: [x]");
            Assert.Equal(6, world.Screen.Count(l => l.Contains("/TgAvatars") && !l.Contains("[image")));
            world.Click("TgAvatars4");
            world.Click("TgAvatars2");
            world.Click("BtnChangeAvatar");
            world.Until(() => Sprite("PopupProfile(Clone)/Avatar") == "2");
            Assert.Equal("2.png", (string)world.Requests("/id/api/Account/UpdateAvatar").Single()["form"]["avatarId"]);
            Assert.Equal("2", Sprite("BtnProfile/ImgAvatar"));
        }

        /// <summary>
        /// A bonus that is due enables the button; collecting sets the chips to the answer's
        /// balance and starts the countdown to the next one.
        /// </summary>
        [Fact]
        public void CollectsTheTimeBonus()
        {
            using var world = new World();
            world.Answer("GET /id/api/Account/CheckAuthenticated", new { c = 0, m = "", d = 0 });
            world.Shows("Login/BtnLoginGuess");
            world.Click("BtnLoginGuess");
            world.Shows("UIBottom/BtnFreeBonus: (button)");
            world.Shows("TxtXXBalance: 500.000");
            world.Answer("GET /id/api/Account/CheckAuthenticated", new { c = 0, m = "", d = 3600 });
            world.Click("BtnFreeBonus");
            world.Shows(Header + "UIInLobby/Info/BgXX/TxtXXBalance: 505.000");
            world.Shows("TimeFreeBonus/TxtTime: 00:59:5");
            Assert.Contains(world.Screen, l => l.EndsWith("BtnFreeBonus: (button, disabled)"));
            Assert.Single(world.Requests("/id/api/Account/CollectTimeBonus"));
        }

        /// <summary>Sound and music switched off mute the sound manager (every effect), also at the next start.</summary>
        [Fact]
        public void RemembersSoundAndMusicSettings()
        {
            bool Muted(string source) => Player.Host.Find<AudioSource>("SoundManager/" + source).mute;
            string data;
            using (var world = new World())
            {
                data = world.DataPath;
                world.LogIn();
                world.Shows("TxtName: tester01");
                Assert.False(Muted("Music") || Muted("Fold"));
                world.Click("BtnSetting");
                world.Click("Music/BtnOff");
                world.Click("Sound/BtnOff");
                Assert.True(Muted("Music") && Muted("Fold") && Muted("SplitCard"));
            }
            using (var again = new World(data))
            {
                again.Shows("Login/BtnLoginMail");
                Assert.True(Muted("Music") && Muted("Fold"));
                again.LogIn();
                again.Shows("TxtName: tester01");
                again.Click("BtnSetting");
                again.Click("Music/BtnOn");
                Assert.False(Muted("Music"));
                Assert.True(Muted("Fold"));
            }
        }
    }
}
