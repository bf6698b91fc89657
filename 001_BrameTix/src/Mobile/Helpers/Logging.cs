using System;
using Amazon;
using Amazon.CloudWatchLogs;
using Amazon.Runtime;
using BrameTix.Mobile.Annotations;
using Serilog;
using Serilog.Exceptions;
using Serilog.Formatting.Compact;
using Serilog.Sinks.AwsCloudWatch;

namespace BrameTix.Mobile.Helpers
{
	public class Logging
	{
		/// <summary>
		/// Builds the global Serilog logger that sends to CloudWatch; configure can add to the
		/// configuration before the logger is created.
		/// </summary>
		public static void ConfigureLogging( [CanBeNull] Action<LoggerConfiguration> configure = null)
		{
			var awsLogGroupName = "UserApp";

			// Events below Information are not sent; they go out in batches of up to 100 every 10
			// seconds, and once 10000 are queued the extra ones are dropped.
			var cloudWatchSinkOptions = new CloudWatchSinkOptions()
			{
				LogGroupName = awsLogGroupName,
				MinimumLogEventLevel = Serilog.Events.LogEventLevel.Information, // min level for sink
				BatchSizeLimit = 100, // size of the batch to push to sink
				QueueSizeLimit = 10000, // size of the queue that holds events, events are discarded if writing is not quick enough
				Period = TimeSpan.FromSeconds(10.0), // period how often to push events
				CreateLogGroup = true, // auto create log group if it doesn't exist
				LogStreamNameProvider =
					new DefaultLogStreamProvider(), // log stream name provider, it comes with default implementation so this parameter is optional
				RetryAttempts = 5, // how many times to retrieve sequence token before giving up on logging the event
				TextFormatter = new CompactJsonFormatter()// formatter from Serilog.Formatting.Compact
			};

			var accessKey = "YOUR_AWS_ACCESS_KEY_ID";
			var secretKey = "YOUR_AWS_SECRET_ACCESS_KEY";
			var client = new AmazonCloudWatchLogsClient(new BasicAWSCredentials(accessKey, secretKey), RegionEndpoint.EUCentral1);

			var loggerConfig = new LoggerConfiguration()
				.WriteTo.AmazonCloudWatch(cloudWatchSinkOptions, client)
				.Enrich.WithExceptionDetails() // Exception detail
				.Enrich.WithMachineName() //Machine Name
				.Enrich.WithThreadId() //Thread Id
				.Enrich.WithEnvironmentUserName(); //Environment Username

			// Runs after the defaults so the caller can add sinks, enrichers or levels on top of
			// them.
			configure?.Invoke(loggerConfig);

			// Replaces the static logger; events already written through the old one are not moved
			// over.
			Log.Logger = loggerConfig.CreateLogger();
		}
	}
}
