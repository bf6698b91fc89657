// Stand-in for Plugin.Fingerprint (package not served here): the phone's fingerprint sensor, which
// is there with a finger enrolled, and whose touch succeeds. Each prompt shown is kept in
// CrossFingerprint.Prompts for the host to read, and listed in Android.Device.Screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
	public class AuthenticationRequestConfiguration
	{
		public AuthenticationRequestConfiguration(string title, string reason)
		{
			Title = title;
			Reason = reason;
		}

		public string Title { get; }

		public string Reason { get; }
	}

	public class FingerprintAuthenticationResult
	{
		public bool Authenticated { get; internal set; }
	}

	public interface IFingerprint
	{
		Task<bool> IsAvailableAsync();

		Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
	}
}

namespace Plugin.Fingerprint
{
	public static class CrossFingerprint
	{
		private static readonly List<AuthenticationRequestConfiguration> prompts = new List<AuthenticationRequestConfiguration>();
		private static Func<Activity> currentActivityResolver;

		public static IFingerprint Current { get; } = new FingerprintImplementation();

		public static void SetCurrentActivityResolver(Func<Activity> resolver)
		{
			currentActivityResolver = resolver;
		}

		/// <summary>
		/// The prompts shown, oldest first.
		/// </summary>
		public static IReadOnlyList<AuthenticationRequestConfiguration> Prompts
		{
			get
			{
				lock (prompts)
				{
					return prompts.ToList();
				}
			}
		}

		public static void Reset()
		{
			lock (prompts)
			{
				prompts.Clear();
			}
		}

		internal static Activity CurrentActivity => currentActivityResolver?.Invoke();

		internal static void AddPrompt(AuthenticationRequestConfiguration prompt)
		{
			lock (prompts)
			{
				prompts.Add(prompt);
			}

			lock (Android.Device.Screen)
			{
				Android.Device.Screen.Add("Fingerprint: " + prompt.Title + ": " + prompt.Reason);
			}
		}
	}

	internal class FingerprintImplementation : IFingerprint
	{
		public Task<bool> IsAvailableAsync() => Task.FromResult(true);

		/// <summary>
		/// The prompt shows over the current activity and the person touches the sensor.
		/// </summary>
		public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
		{
			if (CrossFingerprint.CurrentActivity == null)
			{
				throw new InvalidOperationException("CurrentActivityResolver not set or returned null.");
			}

			CrossFingerprint.AddPrompt(authRequestConfig);
			return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = true });
		}
	}
}
