/*
 * Renames NetworkCredential's fields for API use: ApiKey reads and writes UserName, and Secret
 * reads and writes Password, so both views always agree.
 */
using System.Net;

namespace TeltaTro.MiPro.MiLiApiClient
{
    public class LiApiNetworkCredential : NetworkCredential
    {
        public string ApiKey
        {
            get { return UserName; }
            set { UserName = value; }
        }

        public string Secret
        {
            get { return Password; }
            set { Password = value; }
        }

        public LiApiNetworkCredential(string apikey = null, string secret = null) : base(apikey, secret)
        {
        }
    }
}
