// Stand-in for AWSSDK.CloudWatchLogs: there is no CloudWatch here, so a log group is a local file in
// the phone's data folder, cloudwatch/<group>.log, and a put appends its events to it one per line.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;

namespace Amazon.CloudWatchLogs
{
	public interface IAmazonCloudWatchLogs
	{
		void CreateLogGroup(string logGroupName);

		void PutLogEvents(string logGroupName, IList<string> messages);
	}

	public class AmazonCloudWatchLogsClient : IAmazonCloudWatchLogs
	{
		private static readonly object sync = new object();

		public AmazonCloudWatchLogsClient(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		public static string GetLogGroupPath(string logGroupName)
		{
			return Path.Combine(Android.Phone.DataDirectory, "cloudwatch", logGroupName + ".log");
		}

		public void CreateLogGroup(string logGroupName)
		{
			var path = GetLogGroupPath(logGroupName);
			lock (sync)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				if (!File.Exists(path))
				{
					File.WriteAllText(path, "");
				}
			}
		}

		/// <summary>
		/// Appends the messages to the log group; throws when the group does not exist.
		/// </summary>
		public void PutLogEvents(string logGroupName, IList<string> messages)
		{
			var path = GetLogGroupPath(logGroupName);
			lock (sync)
			{
				if (!File.Exists(path))
				{
					throw new InvalidOperationException($"The log group {logGroupName} does not exist.");
				}

				File.AppendAllLines(path, messages);
			}
		}
	}
}
