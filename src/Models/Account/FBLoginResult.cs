namespace Assets.Scripts.Models.Account
{
    /// <summary>
    /// The raw result of a Facebook login; the names are the SDK's wire keys.
    /// </summary>
    public class FBLoginResult
    {
        public string access_token { set; get; }

        public string user_id { set; get; }
    }
}
