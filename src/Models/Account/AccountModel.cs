using System;

namespace Assets.Scripts.Models.Account
{
    /// <summary>
    /// The logged-in account. CoinBalance is the chips, GoldBalance the gems; Level is the VIP
    /// level, 1 to 7, and indexes GameManager.VipSprite from 1.
    /// </summary>
    public class AccountModel
    {
        public long AccountID { set; get; }

        public string Nickname { set; get; }

        public string Avatar { set; get; }

        public string AvatarID { set; get; }

        public long CoinBalance { set; get; }

        public long GoldBalance { set; get; }

        public int Level { set; get; }

        public string Email { set; get; }

        /// <summary>
        /// 0 while the email is not verified.
        /// </summary>
        public int EmailStatus { set; get; }

        public DateTime CreatedTime { set; get; }
    }
}
