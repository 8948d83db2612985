/*
 * Compile-time constants shared across the plugin: the host license module id, the error-reporting
 * endpoint, and the project, release and source names used to tag logs.
 */
namespace Plugin
{
	public static class Consts
	{
		public const int PluginLicenseModuleId = 21016318;
		public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/0";
		
		public const string ElkUrl = "https://logs.example";
		public const string ReleaseVersion = "5.13.1.1";
		public const string ReleaseType = "dev";
		public const string ProjectName = "iiko-sailplay";
		public const string SourceName = "plugin";
		public const string PluginName = "SailPlayPlugin";
	}
}
