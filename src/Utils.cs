using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shared helpers: number and time formats, the error texts of server codes, hashing, chat text
/// and button states. Also used as extension methods on buttons and graphics.
/// </summary>
public static class Utils
{
    private static readonly NumberFormatInfo _groupFormat = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

    /// <summary>
    /// Texts of the server codes the client shows; {0}, {1}... take the answer's parameters.
    /// </summary>
    private static readonly Dictionary<int, string> _errorMessages = new Dictionary<int, string>
    {
        {-2, "Tài khoản hoặc mật khẩu không đúng"},
        {-3, "Tài khoản đã tồn tại"},
        {-4, "Mã xác nhận không đúng"},
        {-5, "Tài khoản đã bị khóa"},
        {-6, "Mật khẩu cũ không đúng"},
        {-7, "Mã OTP không hợp lệ"},
        {-8, "Email không hợp lệ"},
        {-9, "Email đã được sử dụng"},
        {-10, "Tên nhân vật đã tồn tại"},
        {-51, "Tài khoản không đủ số dư"},
        {-99, "Hệ thống đang bận xin vui lòng quay lại sau"},
        {-228, "Hết thời gian đăng ký giải đấu"},
        {-229, "Số lượng người chơi đã đầy"},
        {-339, "Bạn đã đăng ký giải đấu"},
        {-340, "Bạn đã hết số lần đăng ký tham gia giải đấu này"},
        {-10033, "Bạn chưa có tên nhân vật"},
        {-30008, "Bạn không đủ chip để tiếp tục chơi"},
    };

    #region Numbers and time

    /// <summary>
    /// Digits grouped by three with dots: 1234567 gives "1.234.567".
    /// </summary>
    public static string NumberGroup(long value)
    {
        return value.ToString("#,##0", _groupFormat);
    }

    public static string NumberGroup(float value)
    {
        return NumberGroup((long)Math.Round(value));
    }

    /// <summary>
    /// Every digit grouped, for a change or a balance of an account: -20000 gives "-20.000".
    /// </summary>
    public static string NumberGroupAll(long value)
    {
        return NumberGroup(value);
    }

    /// <summary>
    /// Short form with K, M and B and at most two decimals: 1500 gives "1,5K", 20000000 "20M".
    /// </summary>
    public static string NumberShort(long value)
    {
        var abs = Math.Abs(value);
        if (abs >= 1000000000) return Short(value / 1000000000d, "B");
        if (abs >= 1000000) return Short(value / 1000000d, "M");
        if (abs >= 1000) return Short(value / 1000d, "K");
        return value.ToString(CultureInfo.InvariantCulture);
    }

    private static string Short(double value, string unit)
    {
        return (Math.Truncate(value * 100) / 100).ToString("0.##", _groupFormat) + unit;
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds: 3725 gives "01:02:05".
    /// </summary>
    public static string SecondToDateTime(long seconds)
    {
        if (seconds < 0) seconds = 0;
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    #endregion

    #region Texts

    /// <summary>
    /// The text of a server code; the answer's own content is used for a code without one, and
    /// "Lỗi: code" when there is neither.
    /// </summary>
    public static string GetErrorMessage(int code, List<JToken> prms = null, string content = null)
    {
        string message;
        if (!_errorMessages.TryGetValue(code, out message))
        {
            return string.IsNullOrEmpty(content) ? "Lỗi: " + code : content;
        }
        if (prms != null && prms.Count > 0)
        {
            message = string.Format(message, prms.ConvertAll(p => (object)p.ToString()).ToArray());
        }
        return message;
    }

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 text.
    /// </summary>
    public static string MD5(string text)
    {
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var builder = new StringBuilder();
            foreach (var b in hash) builder.Append(b.ToString("x2"));
            return builder.ToString();
        }
    }

    /// <summary>
    /// The sender's name in a chat line: the player's own name in yellow, VIP players (level 2
    /// and up) in orange, others in white.
    /// </summary>
    public static string MakeNickNameColor(int level, string nickname, long accountId)
    {
        var color = GameManager.AccountInfo != null && GameManager.AccountInfo.AccountID == accountId ? "#FFEB04"
            : level > 1 ? "#FF9800" : "#FFFFFF";
        return string.Format("<color={0}>{1}</color>: ", color, nickname);
    }

    /// <summary>
    /// A chat message as the log shows it: rich-text marks the player typed are not applied.
    /// </summary>
    public static string ReplaceMessage(int level, string content)
    {
        return (content ?? string.Empty).Replace("<", "&lt;").Replace(">", "&gt;");
    }

    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA" as a color.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        Func<int, float> part = i => int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f;
        return new Color(part(0), part(2), part(4), hex.Length >= 8 ? part(6) : 1f);
    }

    #endregion

    #region UI

    /// <summary>
    /// Makes action the button's only listener, so a screen shown again binds it once.
    /// </summary>
    public static void ClickListener(Button button, UnityAction action)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    /// <summary>
    /// Fades the graphic in from transparent over the duration.
    /// </summary>
    public static IEnumerator FadeIn(Graphic graphic, float duration)
    {
        graphic.SetAlpha(0);
        yield return graphic.DOFade(1f, duration).WaitForCompletion();
    }

    /// <summary>
    /// Fades the graphic out to transparent over the duration.
    /// </summary>
    public static IEnumerator FadeOut(Graphic graphic, float duration)
    {
        graphic.SetAlpha(1);
        yield return graphic.DOFade(0f, duration).WaitForCompletion();
    }

    /// <summary>
    /// Sets the graphic's alpha, at once or faded over time seconds.
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha, float time = 0)
    {
        if (time > 0)
        {
            graphic.DOFade(alpha, time);
            return;
        }
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// A disabled button is half transparent and takes no clicks.
    /// </summary>
    public static void Enable(this Button button, bool isEnable = true)
    {
        button.interactable = isEnable;
        var image = button.GetComponent<Image>();
        if (image != null) image.SetAlpha(isEnable ? 1f : 0.5f);
    }

    public static void Disable(this Button button)
    {
        button.Enable(false);
    }

    /// <summary>
    /// A disabled button is greyed and takes no clicks.
    /// </summary>
    public static void EnableWithSprite(Button button, bool isEnable = true)
    {
        button.interactable = isEnable;
        var image = button.GetComponent<Image>();
        if (image != null) image.color = isEnable ? Color.white : Color.gray;
    }

    public static void DisableWithSprite(Button button)
    {
        EnableWithSprite(button, false);
    }

    #endregion
}
