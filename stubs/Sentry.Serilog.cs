// Working replacement for the Sentry.Serilog package, which is not served here: a Serilog sink
// that starts the Sentry SDK and hands log events on to it.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
	public class SentrySerilogOptions : SentryOptions
	{
		public LogEventLevel MinimumBreadcrumbLevel { get; set; } = LogEventLevel.Information;
		public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
	}

	public static class SentrySinkExtensions
	{
		public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration,
			Action<SentrySerilogOptions> configure)
		{
			var options = new SentrySerilogOptions();
			configure(options);
			return loggerConfiguration.Sink(new SentrySink(options));
		}
	}

	public sealed class SentrySink : ILogEventSink, IDisposable
	{
		// Indexed by LogEventLevel: Verbose, Debug, Information, Warning, Error, Fatal.
		private static readonly SentryLevel[] Levels =
			{ SentryLevel.Debug, SentryLevel.Debug, SentryLevel.Info, SentryLevel.Warning, SentryLevel.Error, SentryLevel.Fatal };
		private static readonly BreadcrumbLevel[] BreadcrumbLevels =
			{ BreadcrumbLevel.Debug, BreadcrumbLevel.Debug, BreadcrumbLevel.Info, BreadcrumbLevel.Warning, BreadcrumbLevel.Error, BreadcrumbLevel.Fatal };

		private readonly SentrySerilogOptions _options;
		private readonly IDisposable _sdk;

		public SentrySink(SentrySerilogOptions options)
		{
			_options = options;
			_sdk = SentrySdk.Init(options);
		}

		public void Emit(LogEvent logEvent)
		{
			var message = logEvent.RenderMessage();
			if (logEvent.Level >= _options.MinimumEventLevel)
			{
				SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
				{
					Message = message,
					Level = Levels[(int)logEvent.Level]
				});
			}
			else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
			{
				SentrySdk.AddBreadcrumb(message, level: BreadcrumbLevels[(int)logEvent.Level]);
			}
		}

		// Closing the SDK flushes the events still queued.
		public void Dispose() => _sdk.Dispose();
	}
}
