using System.Runtime.Serialization;
using System.Collections.Generic;

namespace TeltaTro.MiPro.MiLiApiClient.DataContracts
{
	#region V2 Classes

	/// <summary>
	/// FromDate and ToDate are whole seconds, not milliseconds, so a one-day window has ToDate -
	/// FromDate = 86400. A null member means the key was absent. Counts are 32-bit, so a value
	/// above 2,147,483,647 fails to deserialize instead of wrapping.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionStatistics
	{
		/// <summary>
		/// Optional. The number of consumer units and quota periods to which the user has access
		/// </summary>
		[DataMember(Name = "quota")]
		public int? Quota;

		/// <summary>
		/// Optional. Period to measure total number of calls for this product.
		/// When quotaPeriod is not in the request, it will default to “Billing Period”
		/// The total number of consumer units from toBillingPeriodStartDate to toBillingPeriodStartDate.
		/// For toBillingPeriodStartDate or toBillingPeriodStartDate set to null, quotaPeriod becomes a “Lifetime” slice
		/// The consumer units used are since the subscription’s BillingPeriodStartDate
		/// When quotaPeriod is not in the request, it will default to “Lifetime”
		/// </summary>
		[DataMember(Name = "quotaPeriod")]
		public string QuotaPeriod;

		/// <summary>
		/// Optional. Total points used for the current or requested period
		/// </summary>
		[DataMember(Name = "totalPointsUsed")]
		public int? TotalPointsUsed;

		/// <summary>
		/// Optional. Count of all api calls for the specified apimSubscriptions in the given date range
		/// </summary>
		[DataMember(Name = "totalCallCount")]
		public int? TotalCallCount;

		/// <summary>
		/// Optional. Start timestamp to measure period interval to check for consumer unit usage.
		/// Parameter is given in seconds since 'Unix Epoch3 (01/01/1970) *** This is a UTC time ***
		/// If not specified it will be “Lifetime”
		/// </summary>
		[DataMember(Name = "fromDate")]
		public long? FromDate;

		/// <summary>
		/// Optional. End timestamp to measure period interval to check for consumer unit usage.
		/// Parameter is given in seconds since 'Unix Epoch3 (01/01/1970) *** This is a UTC time ***
		/// Defaults to current time if not specified.
		/// </summary>
		[DataMember(Name = "toDate")]
		public long? ToDate;

		/// <summary>
		/// Optional. A list of Calls per product name, includes the total number of calls, and the consumer unit usage.
		/// </summary>
		[DataMember(Name = "usageDetails")]
		public LiApiSubscriptionUsageDetails[] UsageDetails;
	}

	/// <summary>
	/// PointsUsage counts free quota plus billable usage. With PointsUsage 500 and BillableUsage
	/// 200, 300 points came from the free quota.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionUsageDetails
	{
		/// <summary>
		/// Optional. Commerce Cloud Processing cluster name, see code,names, & synonyms accepted in API Explorer
		/// </summary>
		[DataMember(Name = "productName")]
		public string ProductName;

		/// <summary>
		/// Optional. Commerce Cloud Processing cluster unique id, see code,ids, & synonyms accepted in API Explorer
		/// </summary>
		[DataMember(Name = "productId")]
		public string ProductId;

		/// <summary>
		/// Optional. Usage contributing towards billing
		/// </summary>
		[DataMember(Name = "billableUsage")]
		public int? BillableUsage;

		/// <summary>
		/// Optional. Usage representation including free quota plus billable.
		/// </summary>
		[DataMember(Name = "pointsUsage")]
		public int? PointsUsage;
	}

	/// <summary>
	/// This data contract used for reading requests to the Commerce Cloud Services for subscription requests
	/// </summary>
	[DataContract]
	public class LiApiSubscriptions
	{
		/// <summary>
		/// List of subscriptions for the account
		/// </summary>
		[DataMember(Name = "apimSubscriptions")]
		public LiApiSubscriptionDetails[] Subscriptions;
	}

	/// <summary>
	/// This data contract used for reading subscriptions to the Commerce Cloud Services
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionDetails
	{
		/// <summary>
		/// Optional. Commerce Cloud Processing cluster unique id, see code,ids, & synonyms accepted in API Explorer
		/// </summary>
		[DataMember(Name = "productId")]
		public string ProductId;

		/// <summary>
		/// Optional. Indicates if the subscription is for sandbox environment.
		/// </summary>
		[DataMember(Name = "isSandboxSubscription")]
		public bool? IsSandboxSubscription;

		/// <summary>
		/// Optional. The unique Apim subscriptionId for the apim subscription to which the user has access.
		/// </summary>
		[DataMember(Name = "apimSubscriptionId")]
		public string ApimSubscriptionId;

		/// <summary>
		/// Apim package id. This value is sepcified by client apps at subscription creation.
		/// This value is the id of the Subscription Group for the subscription in APIM.
		/// </summary>
		[DataMember(Name = "apimPackageId")]
		public string ApimPackageId;

		/// <summary>
		/// Optional. The subscription start date to which the user has access in seconds since Unix epoch in GMT.
		/// </summary>
		[DataMember(Name = "startDate")]
		public long? StartDate;

		/// <summary>
		/// Optional. The subscription end date to which the user has access in seconds since Unix epoch in GMT.
		/// End date will be null if the subscription has no end date.
		/// </summary>
		[DataMember(Name = "endDate")]
		public long? EndDate;

		/// <summary>
		/// Optional. The next quota period start date in seconds since Unix epoch in GMT
		/// </summary>
		[DataMember(Name = "nextQuotaPeriodStartDate")]
		public long? NextQuotaPeriodStartDate;

		/// <summary>
		/// Optional. The current state of the subscription.
		/// </summary>
		[DataMember(Name = "subscriptionState")]
		public string SubscriptionState;

		/// <summary>
		/// Optional. Rate plan details such as quota, rate plan id and rate plan name.
		/// </summary>
		[DataMember(Name = "ratePlanDetail")]
		public LiApiRatePlanDetails RatePlanDetails;

		/// <summary>
		/// Optional. Default application details of the subscription.
		/// </summary>
		[DataMember(Name = "defaultApplication")]
		public DefaultApplication DefaultApplication;

		/// <summary>
		/// Optional. Any additional attributes of the subscription.
		/// </summary>
		[DataMember(Name = "attributes")]
		public LiApiSubscriptionAttributes[] Attributes;
	}

	/// <summary>
	/// Credentials is a List where sibling contracts use arrays. Both map to a JSON array, and
	/// either is null when the key is absent.
	/// </summary>
	[DataContract]
	public class DefaultApplication
	{
		/// <summary>
		/// Optional. Application ID of the default application of the subscription.
		/// </summary>
		[DataMember(Name = "applicationId")]
		public string ApplicationId;

		/// <summary>
		/// Optional. Credentials used by default application of the subscription.
		/// </summary>
		[DataMember(Name = "credentials")]
		public List<Credential> Credentials;
	}

	/// <summary>
	/// Same JSON shape as LiApiSubscriptionCredentials but a separate type, so changing one does
	/// not change the other.
	/// </summary>
	[DataContract]
	public class Credential
	{
		/// <summary>
		/// Optional. App client id.
		/// </summary>
		[DataMember(Name = "clientId")]
		public string ClientId;

		/// <summary>
		/// Optional. App secret.
		/// </summary>
		[DataMember(Name = "secret")]
		public string Secret;
	}

	/// <summary>
	/// With Quota 1000 and 250 points returned by calls, 750 remain for the period. Null means no
	/// quota was sent, which differs from a quota of 0.
	/// </summary>
	[DataContract]
	public class LiApiRatePlanDetails
	{
		/// <summary>
		/// Optional. The Apim plan Quota. This is the total number of credits that can be used for the period specified.
		/// The Call Points that are sent back for each service call will be deducted from this total.
		/// </summary>
		[DataMember(Name = "quota")]
		public int? Quota;

		/// <summary>
		/// Optional. The Apim plan id of the subscription to which the user has access.
		/// </summary>
		[DataMember(Name = "ratePlanId")]
		public string RatePlanId;

		/// <summary>
		/// Optional. The Apim plan type of the subscription to which the user has access.
		/// </summary>
		[DataMember(Name = "ratePlanName")]
		public string RatePlanName;
	}

	/// <summary>
	/// Both members are marked Required, but nothing here checks them. A null value is serialized
	/// as JSON null.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionCredentials
	{
		/// <summary>
		/// Required. Client Id of the Application
		/// </summary>
		[DataMember(Name = "clientId")]
		public string ClientId;

		/// <summary>
		/// Required. Secret of the application.
		/// </summary>
		[DataMember(Name = "secret")]
		public string Secret;
	}

	/// <summary>
	/// Kept as an array of pairs, not a dictionary. Server order is preserved and a name may
	/// repeat, so a lookup must decide which match wins.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionAttributes
	{
		/// <summary>
		/// Optional. Attribute name
		/// </summary>
		[DataMember(Name = "name")]
		public string Name;

		/// <summary>
		/// Optional. Attribute value
		/// </summary>
		[DataMember(Name = "value")]
		public string Value;
	}

	/// <summary>
	/// This is a request contract. DataMember emits default values unless told otherwise, so a null
	/// SubscriptionId is still written as "subscriptionId": null rather than left out.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionPlanInfo
	{
		/// <summary>
		/// Optional. Client should not pass this property to getSubscriptionPlan service.
		/// Id of the subscription for which plan information needs to be fetched
		/// </summary>
		[DataMember(Name = "subscriptionId")]
		public string SubscriptionId;

		/// <summary>
		/// Required. Apim Product/Service ID of the product for which subscription plan needs to be fetched.
		/// See code,ids, & synonyms accepted in API Explorer
		/// </summary>
		[DataMember(Name = "productId")]
		public string ProductId;

		/// <summary>
		/// Optional. Status of the subscription - ATTACHED,SUSPENDED,CANCELLED,etc
		/// </summary>
		[DataMember(Name = "status")]
		public string Status;

		/// <summary>
		/// Optional. List of plans for which subscription plan information needs to be fetched.
		/// The Plan Ids can be get from getServicePlan service.
		/// </summary>
		[DataMember(Name = "plans")]
		public LiApiPlanInfo[] Plans;
	}

	/// <summary>
	/// Name fixes the wire key as "pbPlanId". The field can be renamed without changing the JSON,
	/// but changing Name changes what the server receives.
	/// </summary>
	[DataContract]
	public class LiApiPlanInfo
	{
		/// <summary>
        /// Required. Commerce Cloud plan Id representing the Plan detail.
        /// The planId can be fetched from getServicePlan service.
        /// </summary>
		[DataMember(Name = "pbPlanId")]
		public string PlanId;
	}

	/// <summary>
	/// This data contract used for change subscription requests to the Commerce Cloud Services
	/// </summary>
	[DataContract]
	public class LiApiChangeSubscriptionRequest
	{
		/// <summary>
		/// Required. Need to pass “CREATE” irrespective of the change subscription type, upgrade or downgrade
		/// </summary>
		[DataMember(Name = "provisioningType")]
		public string ProvisioningType;

		/// <summary>
		/// Required. Id of the changed plan, this value can be fetched from getServicePlan service.
		/// See code,ids, & synonyms accepted in API Explorer
		/// </summary>
		[DataMember(Name = "pbPlanIds")]
		public string[] PbPlanIds;

		/// <summary>
		/// Conditionally required. Payment information required for all plans except foc or trial.
		/// </summary>
		[DataMember(Name = "paymentInfo")]
		public LiApiPaymentInfo[] PaymentInfo;

		/// <summary>
		/// Optional. Contract term length can be 12,24,36
		/// </summary>
		[DataMember(Name = "contractTermInMonths")]
		public int? ContractTermInMonths;
	}

	/// <summary>
	/// Unset members are still written as JSON null, since EmitDefaultValue is left at its default
	/// of true.
	/// </summary>
	[DataContract]
	public class LiApiPaymentInfo
	{
		/// <summary>
		/// Required. American Express
		/// </summary>
		[DataMember(Name = "paymentType")]
		public string PaymentType;

		/// <summary>
		/// Required. 7-18AMEX
		/// </summary>
		[DataMember(Name = "paymentKey")]
		public string PaymentKey;

		/// <summary>
		/// Optional. Credit card information.
		/// </summary>
		[DataMember(Name = "ccInfo")]
		public LiApiCcInfo CcInfo;
	}

	/// <summary>
	/// PaymentExpirationDate is text in MM/yy form: two-digit month, slash, two-digit year, five
	/// characters in all. It is not parsed here.
	/// </summary>
	[DataContract]
	public class LiApiCcInfo
	{
		/// <summary>
		/// Optional
		/// </summary>
		[DataMember(Name = "paymentCardType")]
		public string PaymentCardType;

		/// <summary>
		/// Required.
		/// </summary>
		[DataMember(Name = "paymentAccountNumber")]
		public string PaymentAccountNumber;

		/// <summary>
		/// Required. MM/yy
		/// </summary>
		[DataMember(Name = "paymentExpirationDate")]
		public string PaymentExpirationDate;

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "ccAddress")]
		public LiApiCcAddress CcAddress;
	}

	/// <summary>
	/// The Required and Optional notes are documentation only. Every member is a plain string, and
	/// nothing here rejects a missing address line, city or postal code.
	/// </summary>
	[DataContract]
	public class LiApiCcAddress
	{
		/// <summary>
		/// Required.
		/// </summary>
		[DataMember(Name = "addressLine1")]
		public string AddressLine1;

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "addressLine2")]
		public string AddressLine2;

		/// <summary>
		/// Required.
		/// </summary>
		[DataMember(Name = "city")]
		public string City;

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "stateOrProvince")]
		public string StateOrProvince;

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "country")]
		public string Country;

		/// <summary>
		/// Required.
		/// </summary>
		[DataMember(Name = "postalCode")]
		public string PostalCode;
	}

	/// <summary>
	/// Success is nullable, so an absent key reads as null, not false. A test like Success == true
	/// treats a missing flag the same as a failure, while Success == false does not.
	/// </summary>
	[DataContract]
	public class LiApiSubscriptionChangeResponse
	{
		/// <summary>
		/// Optional
		/// </summary>
		[DataMember(Name = "processId")]
		public string ProcessId;

		/// <summary>
		/// Optional
		/// </summary>
		[DataMember(Name = "success")]
		public bool? Success;

		/// <summary>
		/// Optional
		/// </summary>
		[DataMember(Name = "debugInfo")]
		public LiApiDebugInfo[] DebugInfo;
	}

	/// <summary>
	/// Durations arrive as strings and must be parsed before any arithmetic. For example, "1250" is
	/// 1250 ms, or 1.25 s.
	/// </summary>
	[DataContract]
	public class LiApiDebugInfo
	{
		/// <summary>
		/// Optional. LiApi internal process Id.
		/// </summary>
		[DataMember(Name = "processId")]
		public string ProcessId;

		/// <summary>
		/// Optional. Total time taken to process the request in MilliSeconds
		/// </summary>
		[DataMember(Name = "totalDurationMS")]
		public string TotalDurationMs;

		/// <summary>
		/// Optional. Total time taken to process the workflow portion of the request in MilliSeconds
		/// </summary>
		[DataMember(Name = "workFlowDurationMS")]
		public string WorkFlowDurationMs;

		/// <summary>
		/// Optional. Information about each process step of the request
		/// </summary>
		[DataMember(Name = "processInformations")]
		public LiApiProcessInformation[] ProcessInformations;
	}

	/// <summary>
	/// One level of the debug tree. LiApiDebugInfo holds these, and each holds the per-call
	/// LiApiTaskInformation entries.
	/// </summary>
	[DataContract]
	public class LiApiProcessInformation
	{
		/// <summary>
		/// Optional. internal process ID
		/// </summary>
		[DataMember(Name = "id")]
		public string Id;

		/// <summary>
		/// Optional. Name of the backend Commerce Cloud Processing cluster.
		/// </summary>
		[DataMember(Name = "name")]
		public string Name;

		/// <summary>
		/// Optional. Total time taken by process step in MilliSeconds
		/// </summary>
		[DataMember(Name = "durationInMs")]
		public string DurationInMs;

		/// <summary>
		/// Optional. Information about each call to the backend Processing cluster during this process step.
		/// </summary>
		[DataMember(Name = "taskInformation")]
		public LiApiTaskInformation[] TaskInformation;
	}

	/// <summary>
	/// StatusCode is a string, so compare it as text or parse it first. Success may be null when
	/// the key is absent.
	/// </summary>
	[DataContract]
	public class LiApiTaskInformation
	{
		/// <summary>
		/// Optional. Name of the task.
		/// </summary>
		[DataMember(Name = "name")]
		public string Name;

		/// <summary>
		/// Optional. Status of the task
		/// </summary>
		[DataMember(Name = "success")]
		public bool? Success;

		/// <summary>
		/// Optional. Status code of the call to the backend
		/// </summary>
		[DataMember(Name = "statusCode")]
		public string StatusCode;

		/// <summary>
		/// Optional. Total time taken for the backend to process the call in MilliSeconds
		/// </summary>
		[DataMember(Name = "taskDurationMs")]
		public string TaskDurationMs;
	}

	/// <summary>
	/// This data contract used for reading plans from the Commerce Cloud Services
	/// </summary>
	[DataContract]
	public class CommerceCloudProductPlan
	{
		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlan")]
		public ApimPlan ApimPlan { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "planId")]
		public string PlanId { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "description")]
		public string Description { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "ariaPlan")]
		public bool AriaPlan { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "ariaClientDefinedPlanId")]
		public string AriaClientDefinedPlanId { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "environmentSpecific")]
		public bool EnvironmentSpecific { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "freePlan")]
		public bool FreePlan { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "created")]
		public string Created { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "updated")]
		public string Updated { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "product")]
		public Product Product { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "includedFeatures")]
		public IncludedFeature[] IncludedFeatures { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "attributes")]
		public Attributes Attributes { get; set; }
	}

	/// <summary>
	/// Unlike the subscription contracts, these members are non-nullable. A key absent from the
	/// JSON reads as 0 or false and cannot be told apart from a real zero or false.
	/// </summary>
	[DataContract]
	public class ApimPlan
	{
		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanId")]
		public string ApimPlanId { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "termLength")]
		public int TermLength { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "termUnit")]
		public string TermUnit { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "creditsPerTerm")]
		public int CreditsPerTerm { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "overagesAllowed")]
		public bool OveragesAllowed { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "usageBillingEnabled")]
		public bool UsageBillingEnabled { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "usageNotificationsEnabled")]
		public bool UsageNotificationsEnabled { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "sandboxPlan")]
		public bool SandboxPlan { get; set; }
	}

	/// <summary>
	/// Only productId is mapped. Other keys in the JSON product object are ignored on read.
	/// </summary>
	[DataContract]
	public class Product
	{
		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "productId")]
		public string ProductId { get; set; }
	}

	/// <summary>
	/// Counts and flags here are non-nullable. A plan whose JSON omits maxRecipients, for example,
	/// reads as 0, which looks the same as a limit of zero.
	/// </summary>
	[DataContract]
	public class Attributes
	{
		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanDescription")]
		public string ApimPlanDescription { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanId")]
		public string ApimPlanId { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanName")]
		public string ApimPlanName { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanQuota")]
		public int ApimPlanQuota { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "apimPlanQuotaPeriod")]
		public string ApimPlanQuotaPeriod { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "isFreePlan")]
		public bool IsFreePlan { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "isSandboxPlan")]
		public bool IsSandboxPlan { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "maxReceiveLocs")]
		public int MaxReceiveLocs { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "maxRecipients")]
		public int MaxRecipients { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "scannerCountWedge")]
		public int ScannerCountWedge { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "scannerCountWireless")]
		public int ScannerCountWireless { get; set; }
	}

	/// <summary>
	/// Both members may be null when their keys are absent. IncludedFeatures itself may be null or
	/// empty.
	/// </summary>
	[DataContract]
	public class IncludedFeature
	{
		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "featureId")]
		public string FeatureId { get; set; }

		/// <summary>
		/// Optional.
		/// </summary>
		[DataMember(Name = "description")]
		public string Description { get; set; }
	}
		#endregion
}
