/*
 * A running remote command's name and start time, read-only to callers and persisted inside
 * AgentInfo. PersistedObjectManager.Read uses the private parameterless constructor because it
 * allows non-public constructors.
 */
using System;
using Privobex.BuildMaster.Util;

namespace Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution
{
	public sealed class RemoteExecutionStatus
	{
		private RemoteExecutionStatus()
		{
		}

		public RemoteExecutionStatus(string commandName, DateTime startedDate)
		{
			this.CommandName = commandName;
			this.StartedDate = startedDate;
		}

		[PersistentAttribute]
		public string CommandName { get; private set; }
		[PersistentAttribute]
		public DateTime StartedDate { get; private set; }
	}
}
