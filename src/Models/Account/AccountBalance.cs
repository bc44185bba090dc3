namespace Assets.Scripts.Models.Account
{
    /// <summary>
    /// The part of AccountModel that GetAccountBalance refreshes.
    /// </summary>
    public class AccountBalance
    {
        public long GoldBalance { set; get; }

        public long CoinBalance { set; get; }

        public int Level { set; get; }
    }
}
