/*
 * Adds a fluent Serilog call that registers the host-log sink at Verbose minimum, so the sink
 * receives every event and maps the levels itself.
 */
using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extensions
{
	public static class LoggerSinkConfigurationExtensions
	{
		public static LoggerConfiguration IikoSink(
			this LoggerSinkConfiguration loggerConfiguration,
			IFormatProvider formatProvider = null)
		{
			return loggerConfiguration.Sink(
				new IikoSink(formatProvider),
				LogEventLevel.Verbose,
				null);
		}
	}
}
