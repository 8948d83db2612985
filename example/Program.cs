// Does the till host's part and no more: sets the till log and the host's terminal and restaurant,
// loads the plugin, and unloads it after Enter. Arguments: terminal name, restaurant name, department code.
using System;
using Resto.Front.Api;

PluginContext.Log = new ConsoleLog();
PluginContext.Operations = new Operations(new Terminal(Guid.NewGuid(), args[0]), new Restaurant(args[1], args[2]));
var plugin = new Plugin.EntryPoint();
Console.ReadLine();
plugin.Dispose();

record Terminal(Guid Id, string Name) : ITerminal;
record Restaurant(string Name, string DepartmentCode) : IRestaurant;

record Operations(ITerminal Terminal, IRestaurant Restaurant) : IOperationService
{
	public ITerminal GetHostTerminal() => Terminal;
	public IRestaurant GetHostRestaurant() => Restaurant;
}

class ConsoleLog : ILog
{
	public void Info(string message) => Console.WriteLine("INFO " + message);
	public void Warn(string message) => Console.WriteLine("WARN " + message);
	public void Error(string message) => Console.WriteLine("ERROR " + message);
	public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message}\n{exception}");
}
