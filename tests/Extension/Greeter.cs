// A sample extension: its type is recreated on the agent from persisted XML (tests and README).
using System;
using System.Threading;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;

namespace Extension
{
	/// <summary>
	/// Action used by the tests. Its Greeting is restored from persisted XML, and its methods cover
	/// remote commands, method calls that convert an int to an enum, an out parameter and a thrown
	/// error.
	/// </summary>
	public class Greeter : IRemoteCommandAction
	{
		[PersistentAttribute]
		public string Greeting { get; set; }

		/// <summary>
		/// Wait sleeps for the first argument in milliseconds and then answers as Greet does. Any
		/// name other than Wait or Greet throws NotSupportedException. For example, with Greeting
		/// "Hello", Greet with a and b returns "Hello, a b".
		/// </summary>
		public string ExecuteRemoteCommand(string commandName, string[] args)
		{
			if (commandName == "Wait")
				Thread.Sleep(int.Parse(args[0]));
			else if (commandName != "Greet")
				throw new NotSupportedException(commandName);
			return this.Greeting + ", " + string.Join(" ", args);
		}

		public string Greet(DayOfWeek day, string name)
		{
			return this.Greeting + ", " + name + ", it is " + day;
		}

		public void TryGreet(out string text)
		{
			text = this.Greeting;
		}

		public void Fail(string message)
		{
			throw new FormatException(message);
		}
	}
}
