/*
 * Holds the signed-in user's state as one process-wide instance: profile details, the chosen
 * subscription plan, the feature plan, and the preferences that store tokens and credentials.
 * Login first ends any existing session. UpdateUserInfo then loads the profile and Okta tokens,
 * and UpdateSubscription uses those details to load plans, so that order is required.
 * ClearUserInformation resets everything. Both paths raise LiApiCredentialsChanged so listeners
 * can refresh. UserPreferences must be assigned before these static methods run, because they
 * write to it directly.
 */
using System.Diagnostics;
using System.Linq;
using System.Net;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Apigee;
using TeltaTro.MiPro.MiLiApiClient.Models;
using TeltaTro.MiPro.MiLiApiClient.Okta;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using TeltaTro.MiPro.MiLiApiClient.Views;
using TeltaTro.MiPro.TokenModels;


namespace TeltaTro.MiPro.MiLiApiClient
{
	public class CommerceCloudUserInfo
	{
		private static CommerceCloudUserInfo _instance;

		private CommerceCloudUserInfo()
		{
		}

		/// <summary>
		/// Created lazily on first access; the constructor is private, so this is the only
		/// instance.
		/// </summary>
		public static CommerceCloudUserInfo Instance => _instance ?? (_instance = new CommerceCloudUserInfo());

		public LiApiSubscriptionPlan LiApiPlan { get; set; }

		public MiProFeaturePlan FeaturesPlan { get; set; }

		internal event System.EventHandler<DialogUse> LiApiCredentialsChanged;

		/// <summary>
		/// Raised with Login after user info loads successfully and with Logout after every clear.
		/// </summary>
		internal void RaiseLiApiCredentialsChangedEvent(DialogUse eventType)
		{
			LiApiCredentialsChanged?.Invoke(this, eventType);
		}

		public ICommerceCloudUserPreferences UserPreferences { get; set; }

		public UserInformationModel Details { get; private set; }

		public string FirstName => Details?.User?.FirstName;

		public string LastName => Details?.User?.LastName;

		public string Email => Details?.User?.Email;

		public LiApiNetworkCredential Credential
		{
			get => UserPreferences?.Credential;
			// Writes are dropped silently when no preferences object is set, and reads then return
			// null.
			set
			{
				if (UserPreferences != null)
				{
					UserPreferences.Credential = value;
				}
			}
		}

		/// <summary>
		/// Requires both a stored Okta token and a loaded email; after ClearUserInformation both
		/// are null, so this becomes false.
		/// </summary>
		public bool IsLoggedIn => (!string.IsNullOrEmpty(Instance.UserPreferences?.OktaTokens?.Token) && !string.IsNullOrEmpty(Instance.Email));

		public static void Login(System.IntPtr parentWindowHandle)
		{
			// Declared outside the try so the catch can restore the previous session.
			Oauth2NetworkCredential cachedOauth2NetworkCredential = null;
			try
			{
				cachedOauth2NetworkCredential = OktaTokenAuthenticationHandler.GetCachedCredentials();
				// An existing token means another session is active. It is logged out first, which
				// clears local state and shows the logout dialog, before signing in again.
				if (cachedOauth2NetworkCredential?.Token != null)
				{
					Logout();
				}

				UpdateUserInfo();
				UpdateSubscription(parentWindowHandle);
			}
			catch (System.Exception e) when (e is LiApiBadCredentialsException || e is LiApiSubscriptionInfoException)
			{
				// On a credential or subscription failure the new attempt is discarded. If a
				// cached credential existed before, it is put back and that user's info and plan
				// are reloaded. The original exception is still rethrown to the caller.
				ClearUserInformation();
				if (cachedOauth2NetworkCredential != null)
				{
					OktaTokenAuthenticationHandler.SetCachedCredentials(cachedOauth2NetworkCredential);
					UpdateUserInfo();
					UpdateSubscription(parentWindowHandle);
				}
				throw;
			}
		}

		public static void SignUp()
		{
			System.Uri.TryCreate(CommerceCloudApiUris.AccountSignUpUrl, System.UriKind.RelativeOrAbsolute, out var ssoUrl);
			// The sign-up address is handed to Process.Start, which opens it with the shell's
			// default handler.
			Process.Start(new ProcessStartInfo(ssoUrl.AbsoluteUri));
		}

		public static void Logout()
		{
			try
			{
				// State is cleared before the dialog is shown, so the local session ends even when
				// the dialog fails with a WebException, which is swallowed.
				ClearUserInformation();
				CommerceCloudLoginDialog logoutDialog = new CommerceCloudLoginDialog(DialogUse.Logout);
				logoutDialog.ShowDialog();
			}
			catch (WebException)
			{
				//Continue
			}
		}

		public static void UpdateUserInfo()
		{
			try
			{
				// Email and details are stored before the Okta tokens are snapshotted, because
				// IsLoggedIn needs both.
				UserInformationModel info = UserInformationRequestFactory.GetUserInformation();
				Instance.UserPreferences.Email = info.User?.Email;
				Instance.Details = info;

				Instance.UserPreferences.OktaTokens = OktaTokenAuthenticationHandler.GetCachedCredentials();
			}
			catch (WebException e)
			{
				// A 404 means no user exists for the email and becomes LiApiUserInfoException; any
				// other web failure is wrapped as LiApiException.
				if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
				{
					throw new LiApiUserInfoException(Resources.LiApi_Email_Not_Found);
				}
				throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, e);
			}
			catch (System.Exception ex) when (!(ex is System.OperationCanceledException || ex is LiApiException))
			{
				// Reached only for exceptions other than cancellation and LiApiException; the
				// filter lets those two pass through unchanged.
				throw new LiApiException(Resources.LiApi_Unknown_User_Info_Error, ex);
			}
			// The Login event fires only when the profile loaded without error.
			Instance.RaiseLiApiCredentialsChangedEvent(DialogUse.Login);
		}

		public static void UpdateSubscription(System.IntPtr windowHandle)
		{
			if (Instance.IsLoggedIn)//a logged in user should have this information
			{
				if (Instance.Details?.Entitlements?.SubscriptionMemberships != null)
				{
					// A membership for the MIPro product is preferred and supplies both the LiApi
					// plan and the feature plan.
					var sub = Instance.Details?.Entitlements?.SubscriptionMemberships?.FirstOrDefault(x => x.Subscription.ProductId == MiProPlanSubscriptionInfo.ProductId);
					if (sub != null)
					{
						SetLiApiPlan(sub, windowHandle);

						Instance.FeaturesPlan = new MiProFeaturePlan(sub.Subscription.SubscriptionId, windowHandle);
					}
					else
					{
						// Otherwise the first membership with a live subscription id supplies only
						// the LiApi plan, and FeaturesPlan keeps its previous value.
						foreach (var subscriptionMembership in Instance.Details.Entitlements.SubscriptionMemberships)
						{
							if (subscriptionMembership.Subscription.ApimPlatform?.LiveSubscriptionId != null)
							{
								SetLiApiPlan(subscriptionMembership, windowHandle);
								break;
							}
						}
					}
				}
			}
		}

		private static void SetLiApiPlan(SubscriptionMembership subMem, System.IntPtr windowHandle)
		{
			LiApiSubscriptionPlan liApiPlan = MiProPlanSubscriptionInfo.GetLiApiSubscriptionPlan(windowHandle, subMem.Subscription.SubscriptionId);
			if (liApiPlan != null)
			{
				Instance.LiApiPlan = liApiPlan;
				// Takes the first credential of the default application of the first listed
				// subscription; a null anywhere in that chain leaves Credential unchanged.
				var cred = liApiPlan.Details?.Subscriptions?.FirstOrDefault()?.DefaultApplication?.Credentials?.FirstOrDefault();
				if (cred != null)
				{
					Instance.Credential = new LiApiNetworkCredential(cred.ClientId, cred.Secret);
				}
				// The preference then ends up holding LiApiAuthenticationHandler's cached
				// credentials, whatever was assigned just above.
				Instance.UserPreferences.Credential =
					LiApi.LiApiAuthenticationHandler.GetCachedCredentials();
			}
		}

		//logout and clear userModel
		public static void ClearUserInformation()
		{
			Instance.Credential = null;
			Instance.UserPreferences.OktaTokens = null;
			Instance.UserPreferences.Email = null;

			// The Okta cache is cleared as well, so a later GetCachedCredentials call in Login
			// finds no token.
			OktaTokenAuthenticationHandler.ClearCachedCredentials();

			Instance.Details = null;
			Instance.LiApiPlan = null;
			Instance.FeaturesPlan = null;

			// Listeners are told of a logout even when the clear comes from a failed login.
			Instance.RaiseLiApiCredentialsChangedEvent(DialogUse.Logout);
		}
	}

}
