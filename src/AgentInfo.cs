/*
 * Snapshot of an agent's state as returned by GetAgentInfo: library names, active or busy status,
 * any running remote command, and extension files. Every property is marked Persistent, so
 * PersistedObjectManager writes it and restores it.
 */
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;

namespace Privobex.BuildMaster.Agents
{
	public class AgentInfo
	{
		/// <summary>
		/// PersistedObjectManager.Read creates an empty instance through this constructor, which
		/// allows non-public access, and then fills the private setters by reflection.
		/// </summary>
		protected AgentInfo()
		{
		}

		public AgentInfo(string[] loadedLibraries, string[] baseLibraries, AgentStatuses status, RemoteExecutionStatus remoteExecutionStatus, FileEntryInfo[] extensionFiles)
		{
			this.LoadedLibraries = loadedLibraries;
			this.BaseLibraries = baseLibraries;
			this.Status = status;
			this.RemoteExecutionStatus = remoteExecutionStatus;
			this.ExtensionFiles = extensionFiles;
		}

		[PersistentAttribute]
		public string[] LoadedLibraries { get; private set; }
		[PersistentAttribute]
		public string[] BaseLibraries { get; private set; }
		[PersistentAttribute]
		public AgentStatuses Status { get; private set; }
		[PersistentAttribute]
		public RemoteExecutionStatus RemoteExecutionStatus { get; private set; }
		[PersistentAttribute]
		public FileEntryInfo[] ExtensionFiles { get; private set; }
	}
}
