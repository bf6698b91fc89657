// Stand-in for Serilog.Sinks.Xamarin's Android sink (package not served here): WriteTo.AndroidLog
// renders each event with the output template and writes it to the phone's log (Android.Util.Log)
// at the matching priority, tagged with the event's SourceContext.
using System.IO;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;
using AndroidUtilLog = Android.Util.Log;

namespace Serilog
{
	public static class LoggerConfigurationAndroidExtensions
	{
		public static LoggerConfiguration AndroidLog(
			this LoggerSinkConfiguration sinkConfiguration,
			LogEventLevel restrictedToMinimumLevel,
			string outputTemplate)
		{
			return sinkConfiguration.Sink(new AndroidLogSink(new MessageTemplateTextFormatter(outputTemplate)), restrictedToMinimumLevel);
		}
	}

	internal class AndroidLogSink : ILogEventSink
	{
		private readonly ITextFormatter formatter;

		public AndroidLogSink(ITextFormatter formatter)
		{
			this.formatter = formatter;
		}

		public void Emit(LogEvent logEvent)
		{
			var writer = new StringWriter();
			formatter.Format(logEvent, writer);
			var message = writer.ToString();
			var tag = logEvent.Properties.TryGetValue(Constants.SourceContextPropertyName, out var context)
				? context.ToString("l", null)
				: string.Empty;

			switch (logEvent.Level)
			{
				case LogEventLevel.Verbose:
					AndroidUtilLog.Verbose(tag, message);
					break;
				case LogEventLevel.Debug:
					AndroidUtilLog.Debug(tag, message);
					break;
				case LogEventLevel.Information:
					AndroidUtilLog.Info(tag, message);
					break;
				case LogEventLevel.Warning:
					AndroidUtilLog.Warn(tag, message);
					break;
				case LogEventLevel.Error:
					AndroidUtilLog.Error(tag, message);
					break;
				default:
					AndroidUtilLog.Wtf(tag, message);
					break;
			}
		}
	}
}
