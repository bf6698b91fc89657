// Stand-in for Microsoft.AppCenter (with .Analytics and .Crashes): there is no App Center service here,
// so Start keeps the app secret and the services it was asked to start where the host can read them.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		private static readonly List<Type> startedServices = new List<Type>();

		public static bool Configured { get; private set; }

		public static string AppSecret { get; private set; }

		public static IReadOnlyList<Type> StartedServices
		{
			get
			{
				lock (startedServices)
				{
					return startedServices.ToArray();
				}
			}
		}

		public static void Start(string appSecret, params Type[] services)
		{
			lock (startedServices)
			{
				AppSecret = appSecret;
				Configured = true;
				foreach (var service in services)
				{
					if (!startedServices.Contains(service))
					{
						startedServices.Add(service);
					}
				}
			}
		}
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public class Analytics
	{
	}
}

namespace Microsoft.AppCenter.Crashes
{
	public class Crashes
	{
	}
}
