/*
 * Tests the plugin's entry point and its till-log sink against this class, which stands in for the
 * host's log, operation service, terminal and restaurant. Each till-log call becomes one line in a
 * list, checked after load, a failed start, unload and sink logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// One class, so the tests that share PluginContext and Log.Logger never run in parallel.
public class EntryPointTests : ILog, IOperationService, ITerminal, IRestaurant
{
	/// <summary>
	/// Holds the level word then the message for each till-log call; xUnit builds a new instance
	/// per test, so each test starts empty.
	/// </summary>
	private readonly List<string> _lines = new();

	public EntryPointTests()
	{
		// Set again for each test, since the static context keeps what the last test left, such as
		// a null Operations.
		PluginContext.Log = this;
		PluginContext.Operations = this;
	}

	[Fact]
	public void LoadWarnsTillLogAndSentry()
	{
		new EntryPoint();
		Assert.Contains(_lines, line => line.StartsWith("Warn Start project:"));
		Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
	}

	[Fact]
	public void StartFailureGoesToTillLog()
	{
		PluginContext.Operations = null;
		new EntryPoint();
		Assert.EndsWith(" NullReferenceException", _lines.Single());
	}

	[Fact]
	public void UnloadStopsReleasesAndEndsWithPluginStopped()
	{
		var plugin = new EntryPoint();
		// Lines written during load, skipped so only unload's lines are compared.
		var started = _lines.Count;
		plugin.Dispose();
		Assert.Equal(new[]
		{
			"Info SailPlayPlugin stopped",
			"Info SailPlayPlugin subscription released",
			"Info View session shut down",
			"Info Plugin stopped."
		}, _lines.Skip(started));
	}

	[Fact]
	public void IikoSinkMapsLevels()
	{
		var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();
		logger.Error(new InvalidOperationException(), "a");
		logger.Error("b");
		logger.Information("c");
		logger.Fatal("d");
		Assert.Equal(new[] { "Error a InvalidOperationException", "Error b", "Info c", "Warn d" }, _lines);
	}

	void ILog.Info(string message) => _lines.Add("Info " + message);
	void ILog.Warn(string message) => _lines.Add("Warn " + message);
	void ILog.Error(string message) => _lines.Add("Error " + message);
	void ILog.Error(string message, Exception exception) => _lines.Add($"Error {message} {exception.GetType().Name}");
	public ITerminal GetHostTerminal() => this;
	public IRestaurant GetHostRestaurant() => this;
	public Guid Id => Guid.NewGuid();
	public string Name => "Till";
	public string DepartmentCode => "D-1";
}
