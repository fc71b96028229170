/*
 * An action that runs a named command with string arguments and returns text.
 */
namespace Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution
{
	public interface IRemoteCommandAction
	{
		string ExecuteRemoteCommand(string commandName, string[] args);
	}
}
