// Example: one console program that plays both callers of the agent library, the agent service and the build server.
using System;
using System.IO;
using System.Linq;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util.Persistence;

namespace Example
{
	/// <summary>
	/// Reads standard input one line at a time, each line a command word followed by
	/// space-separated arguments. It prints OK, the result as persisted XML, or the error, and it
	/// skips blank lines.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			// The working directory serves as the bin folder, so update-core commits into it.
			ExampleAgent agent = new ExampleAgent(new ExampleHost(Directory.GetCurrentDirectory()));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				try
				{
					// Any failure, including one rebuilt from the agent's result, is printed and
					// the loop continues.
					object result = Run(agent, words[0], words.Skip(1).ToArray());
					Console.WriteLine(result == null ? "OK" : PersistedObjectManager.SerializeToPersistedObjectXml(result));
				}
				catch (Exception ex)
				{
					Console.WriteLine("Error: {0}: {1}", ex.GetType().FullName, ex.Message);
				}
			}
		}

		/// <summary>
		/// Maps a command word to an agent call. Commands without a result return null, which
		/// prints as OK.
		/// </summary>
		private static object Run(ExampleAgent agent, string command, string[] args)
		{
			switch (command)
			{
				case "info":
					return agent.GetAgentInfo();
				case "update-extensions":
					// Each argument is a file path whose file name and bytes form one entry, so
					// "update-extensions lib/x.dll" uploads x.dll.
					agent.UpdateExtensions(args.Select(Path.GetFileName).ToArray(), args.Select(File.ReadAllBytes).ToArray());
					return null;
				case "clear-extensions":
					agent.ClearExtensions();
					return null;
				case "update-core":
					// The console is the updater's progress log.
					AgentUpdater.UpdateCore(agent, Console.Out, true);
					return null;
				case "lock":
					agent.LockForUpdate();
					return null;
				case "unlock":
					agent.Unlock();
					return null;
				case "restart":
					AgentUpdater.RestartAgent(agent, 60);
					return null;
				case "logs":
					// The only argument is the path of the zip to write.
					File.WriteAllBytes(args[0], agent.DownloadLogPackage());
					return null;
				case "run-method":
					// Arguments after the object file and method name go through as int when they
					// parse as one and as strings otherwise. For example, "run-method g.xml Greet
					// 3 Bob" passes 3 and "Bob".
					object[] arguments = args.Skip(2).Select(a => int.TryParse(a, out int n) ? (object)n : a).ToArray();
					return agent.Send(new ExecuteMethodOnPersistedObject { PersistedObjectXml = File.ReadAllText(args[0]), MethodName = args[1], MethodArguments = arguments });
				case "run-command":
					// The first argument is a file holding the action's persisted XML and the
					// second is the command name. The rest are string arguments.
					PackagedRemoteAction package = new PackagedRemoteAction { ActionXml = File.ReadAllText(args[0]) };
					return agent.Send(new ExecuteCommand { Package = package, CommandName = args[1], CommandArguments = args.Skip(2).ToArray() });
				default:
					throw new ArgumentException("Unknown command: " + command);
			}
		}
	}
}
