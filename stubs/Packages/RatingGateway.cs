// Stand-in for Griesoft.Xamarin.RatingGateway: counts Evaluate calls against a named
// CountRatingCondition and, when the count reaches its threshold, asks the phone to prompt the user
// for a store rating.
using System;

namespace Griesoft.Xamarin.RatingGateway
{
	using Griesoft.Xamarin.RatingGateway.Conditions;

	public class RatingGateway
	{
		private readonly string conditionName;
		private readonly CountRatingCondition condition;

		private RatingGateway(string conditionName, CountRatingCondition condition)
		{
			this.conditionName = conditionName;
			this.condition = condition;
		}

		/// <summary>
		/// Null until Initialize is called.
		/// </summary>
		public static RatingGateway Current { get; private set; }

		/// <summary>
		/// Sets up the gateway with one named condition. The prompt text and rating view are the
		/// phone's own here, so the last two arguments are not used.
		/// </summary>
		public static void Initialize(string conditionName, CountRatingCondition condition, string promptText, object ratingView)
		{
			Current = new RatingGateway(conditionName, condition);
		}

		/// <summary>
		/// Counts one call against the named condition; returns true when this call met it and the
		/// store rating was prompted.
		/// </summary>
		public bool Evaluate(string conditionName)
		{
			if (conditionName != this.conditionName || !condition.Count())
			{
				return false;
			}

			Android.Phone.PromptStoreRating();
			return true;
		}
	}
}

namespace Griesoft.Xamarin.RatingGateway.Conditions
{
	public class CountRatingCondition
	{
		private readonly object sync = new object();
		private readonly int countThreshold;
		private int count;

		public CountRatingCondition(int initialCount, int countThreshold)
		{
			count = initialCount;
			this.countThreshold = countThreshold;
		}

		/// <summary>
		/// Adds one to the count; true when the count has just reached the threshold.
		/// </summary>
		internal bool Count()
		{
			lock (sync)
			{
				count++;
				return count == countThreshold;
			}
		}
	}
}
