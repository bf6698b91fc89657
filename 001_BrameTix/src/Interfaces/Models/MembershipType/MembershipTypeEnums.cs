/*
 * Periods for direct debits, offsets, payments and session recurrence. DirectDebitPeriod and
 * SessionRecurrencePeriod start at -1, so their default of 0 is Daily or Day, not None or Once.
 */
using System;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;


namespace BrameTix.Interfaces.Models.MembershipType
{
	public enum DirectDebitPeriod
	{
		None = -1,
		Daily,
		Monthly,
		Quarterly,
		Yearly,
		Weekly,
		SixMonthly,
		TwoWeekly,
		EveryFourWeeks
	}

	public enum OffsetPeriod
	{
		Day,
		Week,
		Month,
		Year
	}

	public enum PaymentPeriod
	{
		Single,
		Recurring
	}

	public enum SessionRecurrencePeriod
	{
		Once = -1,
		Day,
		Week,
		Month,
		Year
	}
}
