// Stand-in for Serilog.Sinks.AwsCloudWatch: queues log events and sends them in batches on a timer to
// a CloudWatch Logs client (the stand-in one writes them to a local file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Amazon.CloudWatchLogs;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Json;

namespace Serilog.Sinks.AwsCloudWatch
{
	/// <summary>
	/// Names the log stream; the local log group file has no streams, so nothing asks it for a name.
	/// </summary>
	public interface ILogStreamNameProvider
	{
	}

	public class DefaultLogStreamProvider : ILogStreamNameProvider
	{
	}

	public class CloudWatchSinkOptions
	{
		public string LogGroupName { get; set; }

		public LogEventLevel MinimumLogEventLevel { get; set; } = LogEventLevel.Information;

		public int BatchSizeLimit { get; set; } = 100;

		public int QueueSizeLimit { get; set; } = 10000;

		public TimeSpan Period { get; set; } = TimeSpan.FromSeconds(10);

		public bool CreateLogGroup { get; set; } = true;

		public ILogStreamNameProvider LogStreamNameProvider { get; set; } = new DefaultLogStreamProvider();

		/// <summary>
		/// How many times a batch is tried before it is given up.
		/// </summary>
		public int RetryAttempts { get; set; } = 5;

		public ITextFormatter TextFormatter { get; set; } = new JsonFormatter();
	}

	public static class AwsCloudWatchConfigurationExtension
	{
		public static LoggerConfiguration AmazonCloudWatch(this LoggerSinkConfiguration loggerConfiguration, CloudWatchSinkOptions options, IAmazonCloudWatchLogs cloudWatchClient)
		{
			return loggerConfiguration.Sink(new CloudWatchLogSink(cloudWatchClient, options));
		}
	}

	/// <summary>
	/// Events at or above the minimum level are queued (beyond the queue limit they are dropped) and
	/// sent in batches every period; what is left is sent when the sink is disposed.
	/// </summary>
	public class CloudWatchLogSink : ILogEventSink, IDisposable
	{
		private readonly IAmazonCloudWatchLogs client;
		private readonly CloudWatchSinkOptions options;
		private readonly Queue<LogEvent> queue = new Queue<LogEvent>();
		private readonly object sendLock = new object();
		private readonly Timer timer;

		public CloudWatchLogSink(IAmazonCloudWatchLogs client, CloudWatchSinkOptions options)
		{
			this.client = client;
			this.options = options;
			timer = new Timer(_ => Send(), null, options.Period, options.Period);
		}

		public void Emit(LogEvent logEvent)
		{
			if (logEvent.Level < options.MinimumLogEventLevel)
			{
				return;
			}

			lock (queue)
			{
				if (queue.Count < options.QueueSizeLimit)
				{
					queue.Enqueue(logEvent);
				}
			}
		}

		private void Send()
		{
			lock (sendLock)
			{
				while (true)
				{
					var batch = new List<string>();
					lock (queue)
					{
						while (queue.Count > 0 && batch.Count < options.BatchSizeLimit)
						{
							batch.Add(Format(queue.Dequeue()));
						}
					}

					if (batch.Count == 0)
					{
						return;
					}

					Put(batch);
				}
			}
		}

		private string Format(LogEvent logEvent)
		{
			var text = new StringWriter();
			options.TextFormatter.Format(logEvent, text);
			return text.ToString().TrimEnd('\r', '\n');
		}

		private void Put(List<string> batch)
		{
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					if (options.CreateLogGroup)
					{
						client.CreateLogGroup(options.LogGroupName);
					}

					client.PutLogEvents(options.LogGroupName, batch);
					return;
				}
				catch (Exception e)
				{
					if (attempt >= options.RetryAttempts)
					{
						SelfLog.WriteLine("CloudWatch sink dropped a batch of {0} events: {1}", batch.Count, e);
						return;
					}
				}
			}
		}

		public void Dispose()
		{
			using (var stopped = new ManualResetEvent(false))
			{
				if (timer.Dispose(stopped))
				{
					stopped.WaitOne();
				}
			}

			Send();
		}
	}
}
