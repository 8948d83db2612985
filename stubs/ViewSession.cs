// Plain stand-in for the Awesome.Iiko.ViewSession library: each call only logs that it happened.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
	public static class ViewSession
	{
		public static void Initialize() => Log.Information("View session initialized");
		public static void Shutdown() => Log.Information("View session shut down");
	}
}
