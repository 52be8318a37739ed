/*
 * Carries a bearer access token in a NetworkCredential by storing it as the user name with a null
 * password.
 */
using System.Net;

namespace TeltaTro.MiPro.MiLiApiClient
{
	public class LiApiTokenNetworkCredential : NetworkCredential
	{
		public string AccessToken
		{
			get => UserName;
			set => UserName = value;
		}

		public LiApiTokenNetworkCredential(string accessToken) : base(accessToken, (string)null)
		{
		}
	}
}
