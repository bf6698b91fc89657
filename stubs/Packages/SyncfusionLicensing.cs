// Stand-in for Syncfusion.Licensing: the licence check stays in force and no key is accepted, so the
// controls work as the unlicensed trial does and a licence warning is logged once.
using System.Threading;
using Serilog;

namespace Syncfusion.Licensing
{
	public static class SyncfusionLicenseProvider
	{
		private static int warned;

		/// <summary>
		/// Refuses every key: the app never becomes licensed.
		/// </summary>
		public static void RegisterLicense(string key)
		{
		}

		/// <summary>
		/// Called by a control as it is created; always false, as no licence was accepted. The first
		/// call in the process logs the licence warning.
		/// </summary>
		public static bool ValidateLicense(string control)
		{
			if (Interlocked.Exchange(ref warned, 1) == 0)
			{
				Log.Warning("Syncfusion licence: no valid licence key is registered; {Control} runs as the unlicensed trial.", control);
			}

			return false;
		}
	}
}
