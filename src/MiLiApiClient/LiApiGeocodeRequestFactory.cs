/*
 * Builds JSON geocode requests that authenticate with a token. Each constructor creates its own
 * new token authentication handler. It either takes an explicit URI or picks the basic or premium
 * geocode URI from the service level, optionally with request and read timeouts passed to the
 * base.
 */
using System;
using TeltaTro.MiPro.micm;
using TeltaTro.MiPro.MiLiApiClient.LiApi;

namespace TeltaTro.MiPro.MiLiApiClient
{
    public class LiApiGeocodeRequestFactory : JsonRequestFactory
    {
        public enum ServiceLevel
        {
            Basic, Premium
        }

        public LiApiGeocodeRequestFactory(object jsonObj, int requestTimeout, int readTimeout, Uri requestUri)
            : base(requestUri, jsonObj, requestTimeout, readTimeout, new LiApiTokenAuthenticationHandler()) { }

        public LiApiGeocodeRequestFactory(object jsonObj, Uri requestUri)
            : base(requestUri, jsonObj, new LiApiTokenAuthenticationHandler())
        { }

        /// <summary>
        /// Any value other than Basic, including an out-of-range cast, selects the premium URI.
        /// </summary>
        public LiApiGeocodeRequestFactory(object jsonObj, ServiceLevel serviceLevel = ServiceLevel.Basic)
            : base(serviceLevel == ServiceLevel.Basic ? CommerceCloudApiUris.GeocodeBasicUri : CommerceCloudApiUris.GeocodePremiumUri, 
                jsonObj, new LiApiTokenAuthenticationHandler())
        { }

        public LiApiGeocodeRequestFactory(object jsonObj, int requestTimeout, int readTimeout,
            ServiceLevel serviceLevel = ServiceLevel.Basic)
            : base(serviceLevel == ServiceLevel.Basic ? CommerceCloudApiUris.GeocodeBasicUri : CommerceCloudApiUris.GeocodePremiumUri,
                jsonObj, requestTimeout, readTimeout, new LiApiTokenAuthenticationHandler())
        { }
    }
}
