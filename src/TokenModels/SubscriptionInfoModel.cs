/*
 * Data-contract classes for a subscription-listing response. The root holds a list of
 * subscriptions; each one nests its rate plan, a default application with credentials, and
 * free-form name/value attributes. The JSON keys come from the DataMember names, and field types
 * set how values must arrive: numbers for longs and ints, any JSON value for an object-typed
 * field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TeltaTro.MiPro.TokenModels
{
    [DataContract]
    public class SubscriptionInfoModel
    {
        [DataMember(Name = "apimSubscriptions")]
        public List<ApimSubscription> ApimSubscriptions;
    }

    /// <summary>
    /// Quota is an int, so a missing value deserializes as 0.
    /// </summary>
    [DataContract]
    public class RatePlanDetail
    {
        [DataMember(Name = "quota")]
        public int Quota;

        [DataMember(Name = "ratePlanId")]
        public string RatePlanId;

        [DataMember(Name = "ratePlanName")]
        public string RatePlanName;
    }

    /// <summary>
    /// Holds a client id and secret pair as plain strings.
    /// </summary>
    [DataContract]
    public class Credential
    {
        [DataMember(Name = "clientId")]
        public string ClientId;

        [DataMember(Name = "secret")]
        public string Secret;
    }

    [DataContract]
    public class DefaultApplication
    {
        [DataMember(Name = "applicationId")]
        public string ApplicationId;

        [DataMember(Name = "credentials")]
        public List<Credential> Credentials;
    }

    /// <summary>
    /// Within this namespace the simple name Attribute refers to this class, not System.Attribute,
    /// so code here that means the framework type must qualify it.
    /// </summary>
    [DataContract]
    public class Attribute
    {
        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "value")]
        public string Value;
    }

    [DataContract]
    public class ApimSubscription
    {
        [DataMember(Name = "apimSubscriptionId")]
        public string ApimSubscriptionId;

        [DataMember(Name = "apimPackageId")]
        public string ApimPackageId;

        [DataMember(Name = "packageName")]
        public string PackageName;

        [DataMember(Name = "subscriptionState")]
        public string SubscriptionState;

        /// <summary>
        /// StartDate and NextQuotaPeriodStartDate are longs and must arrive as JSON numbers, while
        /// EndDate is typed object, so it accepts any JSON value, including null.
        /// </summary>
        [DataMember(Name = "startDate")]
        public long StartDate;

        [DataMember(Name = "endDate")]
        public object EndDate;

        [DataMember(Name = "nextQuotaPeriodStartDate")]
        public long NextQuotaPeriodStartDate;

        [DataMember(Name = "ratePlanDetail")]
        public RatePlanDetail RatePlanDetail;

        [DataMember(Name = "defaultApplication")]
        public DefaultApplication DefaultApplication;

        /// <summary>
        /// Kept as a string rather than a bool, so it takes whatever text the service sends.
        /// </summary>
        [DataMember(Name = "isSandboxSubscription")]
        public string IsSandboxSubscription;

        [DataMember(Name = "productId")]
        public string ProductId;

        [DataMember(Name = "attributes")]
        public List<Attribute> Attributes;
    }
}
