// Plain stand-in for the SailPlayPlugin library: each call only logs that it happened, and Run
// pushes one subscription that logs when it is disposed.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
	public static class PluginContext
	{
		public static void Initialize() => Log.Information("SailPlayPlugin context initialized");
	}

	public static class Plugin
	{
		public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
		{
			Log.Information("SailPlayPlugin running {ProjectName:l} {ReleaseVersion:l} {ReleaseType:l}",
				projectName, releaseVersion, releaseType);
			subscriptions.Push(new Subscription());
		}

		public static void Stop() => Log.Information("SailPlayPlugin stopped");

		private sealed class Subscription : IDisposable
		{
			public void Dispose() => Log.Information("SailPlayPlugin subscription released");
		}
	}
}
