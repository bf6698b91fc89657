/*
 * Holds app-wide configuration: the selected environment code, branch app info, a branch id read
 * from the package name, and API and site base URLs for each environment code.
 */
using System.Linq;
using BrameTix.Interfaces.Models.Branch;
using Xamarin.Essentials;

namespace BrameTix.Mobile.Helpers
{
	public static class GlobalSettings
	{
		private static string InternalIpAddress = "10.0.2.2";

		private static string environment = "";
		public static string CurrentEnvironment { 
			// An empty or whitespace value, including the initial "", reads as "PRD".
			get => string.IsNullOrWhiteSpace(environment) ? "PRD" : environment; 
			set => environment = value; 
		}

		public static BranchAppInfo BranchAppInfo { get; internal set; }

		/// <summary>
		/// Takes the last dot-separated segment of the package name and drops one leading "B". Then
		/// "mobile" maps to -2, "myclub" to -1, a number to itself, and anything else to null. For
		/// example, a final segment "B42" yields 42.
		/// </summary>
		public static int? GetAppBranchId()
		{
			var packageSegments = AppInfo.PackageName.Split('.');

			var lastSegment = packageSegments.Last();

			if (lastSegment.StartsWith("B")) lastSegment = lastSegment.Substring(1);

			if (lastSegment == "mobile")
				return -2;

			if (lastSegment == "myclub")
				return -1;

			if (int.TryParse(lastSegment, out var branchId))
			{
				return branchId;
			}

			return null;
		}


		public static string GetApiUrl(string environment)
		{
			// BRAMETIX_API_URL, when set, replaces the URL of every environment.
			var url = System.Environment.GetEnvironmentVariable("BRAMETIX_API_URL");
			// Codes other than "DEV", "UAT" and "PRD" throw, even when the override variable is
			// set.
			switch (environment)
			{
				case "DEV":
					return url ?? $"https://{InternalIpAddress}:4433";
				case "UAT":
					return url ?? "https://uat-api.membersportal.example";
				case "PRD":
					return url ?? "https://api.membersportal.example";
				default:
					throw new System.NotImplementedException("Invalid environment " + environment);
			}
		}
		public static string GetSiteUrl(string environment)
		{
			// BRAMETIX_SITE_URL, when set, replaces the URL of every environment.
			var url = System.Environment.GetEnvironmentVariable("BRAMETIX_SITE_URL");
			switch (environment)
			{
				case "DEV":
					return url ?? $"http://{InternalIpAddress}";
				case "UAT":
					return url ?? "https://uat.membersportal.example";
				case "PRD":
					return url ?? "https://secure.membersportal.example";
				default:
					throw new System.NotImplementedException("Invalid environment " + environment);
			}
		}
	}
}
