/*
 * Data-contract classes for a user-information response. The root pairs a User profile with
 * Entitlements, and entitlements lead through subscription memberships to each subscription, its
 * plans and its membership data. SubscriptionParams, PaymentInfo and MembershipParams declare no
 * members, so any fields inside those JSON objects are not mapped.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TeltaTro.MiPro.TokenModels
{
    [DataContract]
    public class UserInformationModel
    {
        /// <summary>
        /// The profile and entitlements are separate branches; either may be null when its key is
        /// absent.
        /// </summary>
        [DataMember(Name = "user")]
        public User User;

        [DataMember(Name = "entitlements")]
        public Entitlements Entitlements;
    }

    [DataContract]
    public class ExtendedUserAttributes
    {
        [DataMember(Name = "apimPlatformUserId")]
        public string ApimPlatformUserId;
    }

    [DataContract]
    public class User
    {
        [DataMember(Name = "username")]
        public string Username;

        [DataMember(Name = "firstName")]
        public string FirstName;

        [DataMember(Name = "lastName")]
        public string LastName;

        [DataMember(Name = "displayName")]
        public string DisplayName;

        [DataMember(Name = "email")]
        public string Email;

        [DataMember(Name = "idpAccountId")]
        public string IdpAccountId;

        [DataMember(Name = "status")]
        public string Status;

        /// <summary>
        /// A nested object holding only the platform user id.
        /// </summary>
        [DataMember(Name = "extendedUserAttributes")]
        public ExtendedUserAttributes ExtendedUserAttributes;

        [DataMember(Name = "id")]
        public string Id;

        [DataMember(Name = "title")]
        public string Title;

        [DataMember(Name = "locale")]
        public string Locale;
    }

    [DataContract]
    public class ApimPlatform
    {
        [DataMember(Name = "liveSubscriptionId")]
        public string LiveSubscriptionId;
    }

    /// <summary>
    /// Empty contract: any fields in the JSON object are not mapped, so it records at most that the
    /// object was present.
    /// </summary>
    [DataContract]
    public class SubscriptionParams
    {
    }

    /// <summary>
    /// A plan id is reached from the root through Entitlements, then SubscriptionMemberships,
    /// Subscription, Plans and PbPlanId.
    /// </summary>
    [DataContract]
    public class Plan
    {
        [DataMember(Name = "pbPlanId")]
        public string PbPlanId;
    }

    [DataContract]
    public class PaymentInfo
    {
    }

    [DataContract]
    public class Subscription
    {
        [DataMember(Name = "subscriptionId")]
        public string SubscriptionId;

        [DataMember(Name = "productId")]
        public string ProductId;

        [DataMember(Name = "country")]
        public string Country;

        /// <summary>
        /// Status is free text; the contract imposes no fixed set of values.
        /// </summary>
        [DataMember(Name = "status")]
        public string Status;

        [DataMember(Name = "apimPlatform")]
        public ApimPlatform ApimPlatform;

        [DataMember(Name = "subscriptionParams")]
        public SubscriptionParams SubscriptionParams;

        [DataMember(Name = "plans")]
        public List<Plan> Plans;

        [DataMember(Name = "paymentInfo")]
        public PaymentInfo PaymentInfo;
    }

    [DataContract]
    public class MembershipParams
    {
    }

    [DataContract]
    public class MembershipData
    {
        [DataMember(Name = "membershipStatus")]
        public string MembershipStatus;

        /// <summary>
        /// A list of object, so role entries of any JSON type deserialize without a matching
        /// contract.
        /// </summary>
        [DataMember(Name = "roles")]
        public List<object> Roles;

        [DataMember(Name = "membershipParams")]
        public MembershipParams MembershipParams;
    }

    [DataContract]
    public class SubscriptionMembership
    {
        [DataMember(Name = "subscription")]
        public Subscription Subscription;

        [DataMember(Name = "membershipData")]
        public MembershipData MembershipData;
    }

    [DataContract]
    public class Entitlements
    {
        /// <summary>
        /// Untyped like Roles, so payment key entries keep whatever shape the JSON gives them.
        /// </summary>
        [DataMember(Name = "paymentKeys")]
        public List<object> PaymentKeys;

        [DataMember(Name = "yourAccountRoles")]
        public List<string> YourAccountRoles;

        /// <summary>
        /// Each membership pairs one subscription with that user's membership data.
        /// </summary>
        [DataMember(Name = "subscriptionMemberships")]
        public List<SubscriptionMembership> SubscriptionMemberships;
    }
}
