/*
 * Queries the subscription and product-plan services for the signed-in user and maps their HTTP
 * failures to LiApi exceptions. Each request is a GenericRequestFactory with an
 * ApigeeTokenAuthenticationHandler, sent through the default CredentialManager, and only a 200
 * response body is deserialized. The plan lookups start from the memberships in
 * CommerceCloudUserInfo.Instance.Details, so user info must be loaded first. GetProductPlanInfo is
 * the shared step that resolves one plan id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.Apigee;

using TeltaTro.MiPro.MiLiApiClient.DataContracts;
using TeltaTro.MiPro.MiLiApiClient.Properties;
using TeltaTro.MiPro.TokenModels;

namespace TeltaTro.MiPro.MiLiApiClient
{
	public class MiProPlanSubscriptionInfo
	{
		public const string ProductId = "MIPro";
		public const string SerialNumber = "SerialNumber";
		public const string LicenseNumber = "LicenseNumber";
		public const string RoleSubscriptionAdmin = "SubscriptionAdmin";
		public const string ProvisioningTypeOem = "OEM";

		public static LiApiSubscriptionPlan GetLiApiSubscriptionPlan(System.IntPtr parentWindow, string subscriptionId)
		{
			LiApiSubscriptionPlan subscription;
			LiApiSubscriptionStatistics stats = default;
			LiApiSubscriptions details = default;
			try
			{
				if (string.IsNullOrEmpty(subscriptionId))
				{
					// This ArgumentException is caught by the final catch and rethrown as
					// LiApiException.
					throw new System.ArgumentException(nameof(subscriptionId));
				}
				GenericRequestFactory statsRequest = new GenericRequestFactory(CommerceCloudApiUris.SubscriptionStatsUri(subscriptionId), new ApigeeTokenAuthenticationHandler());
				using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow, statsRequest))
				{
					// A non-OK status leaves stats null, so it also ends in LiApiException.
					if (response.StatusCode == HttpStatusCode.OK)
					{
						stats = JsonRequestFactory.GetJsonResponse<LiApiSubscriptionStatistics>(response);
					}
					if (stats == null)
					{
						throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
					}
				}
				// Details are fetched only after the stats request succeeded; both are required to
				// build the plan.
				GenericRequestFactory detailsRequest = new GenericRequestFactory(CommerceCloudApiUris.SubscriptionInfoUri(subscriptionId), new ApigeeTokenAuthenticationHandler());
				using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindow, detailsRequest))
				{
					if (response.StatusCode == HttpStatusCode.OK)
					{
						details = JsonRequestFactory.GetJsonResponse<LiApiSubscriptions>(response);
					}
					if (details == null)
					{
						throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
					}
				}
				subscription = new LiApiSubscriptionPlan(subscriptionId, stats, details);
				// If the user has a membership for this subscription, its plans are checked in
				// order. The first plan whose product plan has an APIM plan id fills in the type,
				// free flag and description; otherwise those stay unset.
				var subscriptionMembership = CommerceCloudUserInfo.Instance.Details.Entitlements.SubscriptionMemberships.FirstOrDefault(x => x.Subscription.SubscriptionId == subscriptionId);
				if (subscriptionMembership != null)
				{
					foreach (Plan plan in subscriptionMembership.Subscription.Plans)
					{
						var planInfo = GetProductPlanInfo(plan.PbPlanId, parentWindow);
						if (planInfo != null && planInfo.ApimPlan?.ApimPlanId != null)
						{
							subscription.LiApiPlanType = planInfo.PlanId;
							subscription.IsFreePlan = planInfo.FreePlan;
							subscription.Description = planInfo.Description;
							break;
						}
					}
				}
			}
			catch (LiApiException)
			{
				// Rethrown as is, so the general catch below does not wrap it a second time.
				throw;
			}
			catch (WebException ex)
			{
				// A 404 maps to a subscription-info error, and 401 or 403 maps to bad credentials.
				// Any other status, or no response at all, becomes a general LiApiException.
				switch ((ex.Response as HttpWebResponse)?.StatusCode)
				{
					case HttpStatusCode.NotFound:
						throw new LiApiSubscriptionInfoException(Resources.LiApi_Credentials_And_Email_Dont_Match);
					case HttpStatusCode.Unauthorized:
					case HttpStatusCode.Forbidden:
						throw new LiApiBadCredentialsException(Resources.LiApi_Bad_Credentials);
				}
				throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error, ex);
			}
			catch (System.Exception ex)
			{
				throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error, ex);
			}
			return subscription;
		}

		public static List<string> GetFeaturesUserCanUse(string featurePlanId, System.IntPtr parentWindowHandle)
		{
			// Stays empty when the user is not logged in or the plan cannot be read; a null
			// feature entry adds a null id.
			var approvedFeatures = new List<string>();
			if (CommerceCloudUserInfo.Instance.IsLoggedIn)
			{
				var planInfo = GetProductPlanInfo(featurePlanId, parentWindowHandle);
				if (planInfo != null)
				{
					approvedFeatures.AddRange(planInfo.IncludedFeatures.Select(feat => feat?.FeatureId).ToList());
				}
			}
			return approvedFeatures;
		}

		public static string GetFeaturePlanType(string subscriptionId, System.IntPtr parentWindowHandle)
		{
			if (CommerceCloudUserInfo.Instance.IsLoggedIn)
			{
				var sub = CommerceCloudUserInfo.Instance.Details.Entitlements.SubscriptionMemberships.FirstOrDefault(x => x.Subscription.SubscriptionId == subscriptionId);
				if (sub != null)
				{
					// Returns the id of the subscription's first plan whose product plan lists at
					// least one feature; returns null when no plan does or the user is not logged
					// in.
					foreach (Plan plan in sub.Subscription.Plans)
					{
						var planInfo = GetProductPlanInfo(plan.PbPlanId, parentWindowHandle);
						if (planInfo?.IncludedFeatures != null && planInfo.IncludedFeatures.Length > 0)
						{
							return plan.PbPlanId;
						}
					}
				}
			}
			return null;
		}

		public static CommerceCloudProductPlan GetProductPlanInfo(string planId, System.IntPtr parentWindowHandle)
		{
			// The argument checks sit outside the try, so these exceptions reach the caller
			// unwrapped.
			if (planId == null)
				throw new System.ArgumentNullException(nameof(planId));
			if (string.IsNullOrWhiteSpace(planId))
				throw new System.ArgumentException(string.Format("{0} cannot be blank.", nameof(planId)), nameof(planId));
			CommerceCloudProductPlan productPlanInfo = null;
			try
			{
				var request = new GenericRequestFactory(CommerceCloudApiUris.ProductPlanInfoUri(planId), new ApigeeTokenAuthenticationHandler());
				using (var response = CredentialManager.DefaultCredentialManager.MakeRequest(parentWindowHandle, request))
				{
					// Any non-OK status returns null instead of throwing.
					if (response.StatusCode == HttpStatusCode.OK)
					{
						productPlanInfo = JsonRequestFactory.GetJsonResponse<CommerceCloudProductPlan>(response);
					}
				}
			}
			catch (WebException ex)
			{
				// Only a 401 maps to bad credentials here; every other failure, including 403,
				// becomes LiApiProductPlanException.
				if ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
				{
					throw new LiApiBadCredentialsException(Resources.LiApi_Bad_Credentials);
				}
				throw new LiApiProductPlanException(Resources.LiApi_Unknown_PlanFeatures_Info_Error, ex);
			}
			catch (System.Exception ex)
			{
				throw new LiApiProductPlanException(Resources.LiApi_Unknown_PlanFeatures_Info_Error, ex);
			}
			return productPlanInfo;
		}
	}
}
