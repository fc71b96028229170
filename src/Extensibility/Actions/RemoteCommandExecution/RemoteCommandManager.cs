/*
 * Rebuilds an action from its package and runs one named command on it. The command's name and UTC
 * start time are kept in a static field for status queries. The status is set only after
 * deserialization succeeds. The finally clears it even when the command throws, so a failed
 * command never leaves a status behind.
 */
using System;
using Privobex.BuildMaster.Util.Persistence;

namespace Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution
{
	public static class RemoteCommandManager
	{
		private static RemoteExecutionStatus status;

		public static RemoteExecutionStatus GetRemoteExecutionStatus()
		{
			return status;
		}

		public static string ExecuteCommand(PackagedRemoteAction package, string commandName, string[] args)
		{
			IRemoteCommandAction action = (IRemoteCommandAction)PersistedObjectManager.DeSerializeFromPersistedObjectXml(package.ActionXml);
			status = new RemoteExecutionStatus(commandName, DateTime.UtcNow);
			try
			{
				return action.ExecuteRemoteCommand(commandName, args);
			}
			finally
			{
				status = null;
			}
		}
	}
}
