/*
 * Entry point that the host creates and disposes. The constructor configures Serilog to write to
 * Sentry and to the host log, initializes the view session and plugin context, then starts the
 * plugin and hands it a shared stack for disposables. Dispose undoes this in reverse: it stops the
 * plugin, disposes the stack's entries, shuts down the view session and flushes the logger.
 * Startup and teardown errors are written to the host log and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using Plugin.Extensions;

namespace Plugin
{
	[PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
	public sealed class EntryPoint : IFrontPlugin
	{
		public EntryPoint()
		{
			// The stack is created outside the try, so Dispose can still drain whatever was
			// registered before startup failed partway.
			_subscriptions = new Stack<IDisposable>();
			try
			{
				InitializeComponents();

				ViewSession.Initialize();

				SailPlayPlugin.Plugin.Run(_subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

				Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
					Consts.ProjectName,
					Consts.ReleaseVersion,
					Consts.ReleaseType);
			}
			catch (Exception e)
			{
				// This goes to the host log directly because Serilog may not be configured if the
				// failure happened while building the logger.
				PluginContext.Log.Error(e.Message, e);
			}
		}

		private void InitializeComponents()
		{
			InitializeLogger();
			SailPlayPlugin.PluginContext.Initialize();
		}

		private static void InitializeLogger()
		{
			Log.Logger = new LoggerConfiguration()
				.Enrich.WithProperty("ProjectName", Consts.ProjectName)
				.Enrich.WithProperty("SourceName", Consts.SourceName)
				.Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
				.Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
				.WriteTo
				.Sentry(options =>
				{
					options.Dsn = Consts.SentryDsn;
					options.SendDefaultPii = true;
					options.StackTraceMode = StackTraceMode.Enhanced;
					options.MaxBreadcrumbs = 100;
					options.Environment = Consts.ReleaseType;
					options.Release = Consts.ReleaseVersion;
					options.MinimumBreadcrumbLevel = LogEventLevel.Information;
					// Information-level events become breadcrumbs, and Warning and above become
					// Sentry events, so the Warning-level start message is sent as an event.
					options.MinimumEventLevel = LogEventLevel.Warning;
					
					options.DefaultTags.Add("ProjectName", Consts.ProjectName);
					options.DefaultTags.Add("SourceName", Consts.SourceName);
					options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
					options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
					AddIikoTags(options);
				})
				.WriteTo
				.IikoSink()
				.CreateLogger();
		}
		
		private static void AddIikoTags(SentrySerilogOptions options)
		{
			// The host terminal and restaurant are read once while the logger is built, so these
			// tags stay fixed for the logger's lifetime.
			var terminal = PluginContext.Operations.GetHostTerminal();
			options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
			options.DefaultTags.Add("TerminalName", terminal.Name);
			
			var restaurant = PluginContext.Operations.GetHostRestaurant();
			options.DefaultTags.Add("RestaurantName", restaurant.Name);
			options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
		}
		
		public void Dispose()
		{
			try
			{
				SailPlayPlugin.Plugin.Stop();
			}
			catch (InvalidComObjectException)
			{
				/* Client control has been deleted, but the application has tried to access */
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			// Subscriptions are popped in reverse order of registration, and each disposal has its
			// own try so one failure does not stop the rest.
			while (_subscriptions.Any())
			{
				try
				{
					var subscription = _subscriptions.Pop();
					subscription.Dispose();
				}
				catch (InvalidComObjectException)
				{
					/* Client control has been deleted, but the application has tried to access */
				}
				catch (Exception e)
				{
					PluginContext.Log.Error(e.Message, e);
				}
			}

			try
			{
				ViewSession.Shutdown();
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}
			
			// The flush comes last so that messages logged during teardown are still delivered
			// before the plugin stops.
			Log.CloseAndFlush();
			PluginContext.Log.Info("Plugin stopped.");
		}

		private readonly Stack<IDisposable> _subscriptions;
	}
}
