/*
 * Checks the two wire formats: persisted XML for commands, and XmlSerializer XML for
 * CommandResult. RoundTrip serializes a result and reads it back in the same namespace that Send
 * and Run use.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Util.Persistence;
using Xunit;

namespace Tests
{
	public class PersistenceTests
	{
		private static CommandResult RoundTrip(CommandResult result)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(CommandResult), AUtil.BuildMasterWebserviceNamespace);
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, result);
			return (CommandResult)serializer.Deserialize(new StringReader(writer.ToString()));
		}

		[Fact]
		public void CommandsAndResultsRoundTrip()
		{
			// Byte arrays, including an empty one, and an enum option must survive the persisted
			// XML.
			UpdateCore command = new UpdateCore { AssemblyFileNames = new[] { "a.dll", "b.dll" }, AssemblyBytes = new[] { new byte[] { 1, 2 }, new byte[0] }, Options = FileUpdateOptions.Compressed };
			UpdateCore copy = (UpdateCore)PersistedObjectManager.DeSerializeFromPersistedObjectXml(command.ToPersistedXml());
			Assert.Equal(command.AssemblyFileNames, copy.AssemblyFileNames);
			Assert.Equal(command.AssemblyBytes, copy.AssemblyBytes);
			Assert.Equal(FileUpdateOptions.Compressed, copy.Options);

			CommandResult result;
			try
			{
				// The exception is thrown rather than only constructed, so it has a stack trace
				// naming this test method.
				throw new InvalidOperationException("boom");
			}
			catch (Exception ex)
			{
				result = RoundTrip(new CommandResult(ex));
			}
			Assert.Equal("System.InvalidOperationException", result.ExceptionType);
			Assert.Equal("boom", result.ExceptionMessage);
			Assert.Contains(nameof(CommandsAndResultsRoundTrip), result.ExceptionStackTrace);
		}

		[Fact]
		public void PersistenceRules()
		{
			DateTime date = new DateTime(2026, 12, 18, 3, 52, 24, 123, DateTimeKind.Utc);
			// Holds one argument of each kind Write handles: int, string, null, enum, UTC
			// DateTime, byte array, double and empty array. Because they sit inside an object[],
			// every non-null item carries a Type attribute.
			object[] arguments = { 5, "five", null, DayOfWeek.Friday, date, new byte[] { 5 }, 5.5, new string[0] };
			// A string that is itself XML and an empty string must both come back as the same
			// text, not parsed and not null.
			ExecuteMethodOnPersistedObject command = new ExecuteMethodOnPersistedObject { PersistedObjectXml = "<Object />", MethodName = "", MethodArguments = arguments };
			ExecuteMethodOnPersistedObject copy = (ExecuteMethodOnPersistedObject)PersistedObjectManager.DeSerializeFromPersistedObjectXml(command.ToPersistedXml());
			Assert.Equal(arguments, copy.MethodArguments);
			Assert.Equal("<Object />", copy.PersistedObjectXml);
			Assert.Equal("", copy.MethodName);

			// An exception that was never thrown has no stack trace, and the result is expected to
			// come back with empty text for it.
			Assert.Equal("", RoundTrip(new CommandResult(new Exception())).ExceptionStackTrace);
		}
	}
}
