/*
 * Builds every endpoint address the client uses from one lazily loaded settings section. The API
 * host is picked from two known servers. Most addresses are static readonly fields or get-only
 * properties computed once when the class is first touched, so they keep the settings read at that
 * moment. Per-resource methods fill an id into a stored format string on each call. Static
 * initializers run in textual order, so a field that reads another field must stay below it, while
 * the => properties are evaluated on every access.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Web;

namespace TeltaTro.MiPro.MiLiApiClient
{
	public static class CommerceCloudApiUris
	{
		private const string _productionLiApiServer = @"https://api.geo-services.example";
		private const string _qaLiApiServer = @"https://api-qa.geo-services.example";
		private static CommerceCloudSettings _cloudSettings;
		public const string RedirectUrl = @"http://127.0.0.1:34567/";

		/// <summary>
		/// Only these two hosts can ever be chosen; any other configured base URL is ignored.
		/// </summary>
		private static readonly List<string> _validLiApiServers = new List<string>
		{
			_productionLiApiServer,
			_qaLiApiServer
		};

		/// <summary>
		/// Trailing slashes are trimmed from ApiBaseUrl and the result is matched
		/// case-insensitively against the allowed hosts. For example, the QA constant written in
		/// upper case with a trailing '/' selects the QA host, while a null, empty or unknown value
		/// falls back to production.
		/// </summary>
		private static string _liApiServerAddress =>
			_validLiApiServers.FirstOrDefault(i => i.Equals(CloudSettings.ApiBaseUrl?.TrimEnd(new[] { '/' }),
				StringComparison.InvariantCultureIgnoreCase)) ?? _productionLiApiServer;

		public static CommerceCloudSettings CloudSettings
		{
			get
			{
				// The section is read once and cached. A missing section, a section of another
				// type, or a ConfigurationErrorsException all yield a default
				// CommerceCloudSettings, so this property never returns null.
				if (_cloudSettings == null)
				{
					try
					{
						if (ConfigurationManager.GetSection(@"commerceCloudSection") is CommerceCloudSettings s)
						{
							_cloudSettings = s;
						}
						else
						{
							_cloudSettings = new CommerceCloudSettings();
						}
					}
					catch (ConfigurationErrorsException)
					{
						_cloudSettings = new CommerceCloudSettings();
					}
				}
				return _cloudSettings;
			}
		}

		/// <summary>
		/// Computed once at type initialization, so later changes to CloudSettings do not move this
		/// or the other stored addresses.
		/// </summary>
		public static System.Uri BaseUri { get; } = new System.Uri(_liApiServerAddress);

		public static System.Uri TokenUri { get; } = new System.Uri(_liApiServerAddress + @"/oauth/token");

		private static readonly string _v3ApiUrl = _liApiServerAddress + @"/saase2e/v3";
		private static readonly string _adminAddress = _v3ApiUrl;

		/// <summary>
		/// The {0} slot in each pattern is filled by the matching method below, with the id
		/// inserted verbatim and not URL-escaped.
		/// </summary>
		private static readonly string _userInfoUrl = _adminAddress + @"/users/{0}?type=email";
		private static readonly string _subscriptionStatsUrl = _adminAddress + @"/apimPlatformServices/subscriptions/{0}/apimPlatform/live/stats";
		private static readonly string _subscriptionInfoUrl = _adminAddress + @"/apimPlatformServices/subscriptions/{0}/apimPlatform";
		private static readonly string _subscriptionPlanUrl = _adminAddress + @"/subscriptionServices/subscriptions/{0}";

		public static System.Uri UserInfoUri(string userId) => new System.Uri(string.Format(_userInfoUrl, userId));
		public static System.Uri SubscriptionStatsUri(string subscriptionId) => new System.Uri(string.Format(_subscriptionStatsUrl, subscriptionId));
		public static System.Uri SubscriptionInfoUri(string subscriptionId) => new System.Uri(string.Format(_subscriptionInfoUrl, subscriptionId));
		public static System.Uri SubscriptionPlanUri(string subscriptionId) => new System.Uri(string.Format(_subscriptionPlanUrl, subscriptionId));

		/// <summary>
		/// Trailing slashes are removed so that appending a path that starts with '/' does not
		/// produce '//'; a missing setting stays null.
		/// </summary>
		private static string _oktaServerAddress => CloudSettings.OktaUrl?.TrimEnd(new[] { '/' });

		private static string _loginAddress => CloudSettings.LoginUrl?.TrimEnd(new[] { '/' });

		public static string AccountSignUpUrl = CloudSettings.SignUpUrl?.TrimEnd(new[] { '/' });

		/// <summary>
		/// The whole authorize request travels as the single TargetResource parameter. The Okta
		/// address is URL-encoded, and the rest of its path and query are written already
		/// percent-encoded (%2F for '/', %3F for '?', %26 for '&amp;', %3D for '='). The redirect
		/// URL is encoded as well, so none of these separators are read as part of the outer query.
		/// </summary>
		private static readonly string _loginUrl =
				$"{_loginAddress}/teltatro?flow=v2&TargetResource={HttpUtility.UrlEncode(_oktaServerAddress)}%2Foauth2%2F{_miProAsId}%2Fv1%2Fauthorize%3Fclient_id%3D{MiProClientId}%26scope%3Dopenid+offline_access%26response_type%3Dcode%26redirect_uri%3D{WebUtility.UrlEncode(RedirectUrl)}%26nonce%3DNONCE10191489693780256%26state%3D5384%26response_mode%3Dquery%26prompt%3Dnone";

		public static string MiProClientId => CloudSettings.ClientId;
		public static string MiProSecret => CloudSettings.Secret;
		private static string _miProAsId => CloudSettings.AuthorizationServerId;

		/// <summary>
		/// The {0} is left for NewTokenUri, which fills in the authorization server id each time it
		/// is read.
		/// </summary>
		private static readonly string _tokenUrl = _oktaServerAddress + @"/oauth2/{0}/v1/token";
		public static readonly string ApigeeUrl = $@"{_liApiServerAddress}/tokenServices/oauth2/token";

		/// <summary>
		/// Doubled braces in the interpolated string leave a literal {0} for callers to fill with
		/// string.Format.
		/// </summary>
		public static readonly string UserInfoEndpoint = $@"{_v3ApiUrl}/userServices/users/{{0}}/info";
		/// <summary>
		/// The login URL is encoded once more so it arrives intact as the redirect parameter of the
		/// logout request.
		/// </summary>
		private static readonly string _logoutUrl = $@"{_loginAddress}/services/v1/logout?redirect={HttpUtility.UrlEncode(_loginUrl)}";

		public static System.Uri LoginUri => new System.Uri(_loginUrl);
		public static System.Uri NewTokenUri => new System.Uri(string.Format(_tokenUrl, _miProAsId));
		public static System.Uri LogoutUri => new System.Uri(_logoutUrl);

		private const string _basic = @"basic";
		private const string _premium = @"premium";
		private const string _geocode = @"geocode";
		private const string _capabilities = @"capabilities";
		/// <summary>
		/// Formatted with a tier and then an operation; for example, premium and capabilities give
		/// .../transient/premium/capabilities.
		/// </summary>
		private const string _geocodeUri = @"/location-intelligence/geocode-service/v1/transient/{0}/{1}";

		public static System.Uri GeocodeBasicUri { get; } = new System.Uri(_liApiServerAddress + string.Format(_geocodeUri, _basic, _geocode));
		public static System.Uri GeocodePremiumUri { get; } = new System.Uri(_liApiServerAddress + string.Format(_geocodeUri, _premium, _geocode));
		public static System.Uri GeocodeBasicCapabilitiesUri { get; } = new System.Uri(_liApiServerAddress + string.Format(_geocodeUri, _basic, _capabilities));
		public static System.Uri GeocodePremiumCapabilitiesUri { get; } = new System.Uri(_liApiServerAddress + string.Format(_geocodeUri, _premium, _capabilities));

		private static readonly string _productPlanInfoUrl = _v3ApiUrl + @"/productServices/plans/{0}";

		public static System.Uri ProductPlanInfoUri(string productId) => new System.Uri(string.Format(_productPlanInfoUrl, productId));
	}
}
