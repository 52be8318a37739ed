/*
 * Wraps one subscription's usage statistics and details, and turns their raw values into credit
 * counts and display dates. Credit properties read Stats, and date properties read the first entry
 * of Details.Subscriptions. Every missing value throws a LiApi exception rather than returning a
 * default; the only exception is a missing end date, which returns a resource text.
 */
using System;
using System.Globalization;
using System.Linq;
using TeltaTro.MiPro.MiLiApiClient.DataContracts;
using TeltaTro.MiPro.MiLiApiClient.Properties;

namespace TeltaTro.MiPro.MiLiApiClient
{
	public class LiApiSubscriptionPlan
	{
		internal LiApiSubscriptionPlan(string subId, LiApiSubscriptionStatistics stats, LiApiSubscriptions details)
		{
			SubscriptionId = subId;
			Stats = stats;
			Details = details;
		}

		public string SubscriptionId { get; }

		public string Description { get; set; }

		public int CreditQuota
		{
			get
			{
				if (!Stats.Quota.HasValue)
				{
					throw new LiApiUserInfoException(Resources.LiApi_Unknown_Subscription_Info_Error);
				}
				return Stats.Quota.Value;
			}
		}

		public int CreditsUsed
		{
			get
			{
				if (!Stats.TotalPointsUsed.HasValue)
				{
					throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
				}
				return Stats.TotalPointsUsed.Value;
			}
		}

		public int CreditsRemaining
		{
			get
			{
				if (!Stats.Quota.HasValue || !Stats.TotalPointsUsed.HasValue)
				{
					throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
				}
				// For example, a quota of 1000 with 250 used gives 750; usage above the quota
				// gives a negative value.
				return Stats.Quota.Value - Stats.TotalPointsUsed.Value;
			}
		}

		public string NextQuotaPeriodStartDate => GetDate(Details.Subscriptions.First().NextQuotaPeriodStartDate);

		/// <summary>
		/// Negative once the start of the next period has passed.
		/// </summary>
		public TimeSpan TimeUntilNextQuotaPeriod => GetDateTime(Details.Subscriptions.First().NextQuotaPeriodStartDate).Subtract(System.DateTime.UtcNow);

		public string SubscriptionEndDate
		{
			get
			{
				var subDetail = Details.Subscriptions.First();
				if (!subDetail.EndDate.HasValue)
				{
					return Resources.LiApi_Dialog_NoEndDate_Text;
				}
				return GetDate(subDetail.EndDate);
			}
		}

		private static string GetDate(long? utcDate)
		{
			// Uses the current culture's long date pattern (D).
			return GetDateTime(utcDate).ToString("D", CultureInfo.CurrentCulture);
		}

		private static System.DateTime GetDateTime(long? utcDate)
		{
			if (!utcDate.HasValue)
			{
				throw new LiApiException(Resources.LiApi_Unknown_Subscription_Info_Error);
			}
			var epoch = new System.DateTime(1970, 1, 1);
			// The input is milliseconds since the Unix epoch; for example, 86400000 becomes 2
			// January 1970 UTC.
			return new System.DateTime(utcDate.Value * TimeSpan.TicksPerMillisecond + epoch.Ticks, DateTimeKind.Utc);
		}

		/// <summary>
		/// Readable only inside this class, where the credit properties use it.
		/// </summary>
		public LiApiSubscriptionStatistics Stats { private get; set; }

		public LiApiSubscriptions Details { get; set; }

		public string LiApiPlanType { get; set; }

		public bool IsFreePlan { get; set; }
	}

}
