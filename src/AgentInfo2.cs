/*
 * Adds the agent's platform string to AgentInfo, and the copy constructor turns a plain AgentInfo
 * into one whose Platform is "Unknown". Platform is Persistent, so it round-trips with the base
 * properties, which GetPersistentProperties gathers by walking up the base types.
 */
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;

namespace Privobex.BuildMaster.Agents
{
	public class AgentInfo2 : AgentInfo
	{
		private AgentInfo2()
		{
		}

		public AgentInfo2(string[] loadedLibraries, string[] baseLibraries, AgentStatuses status, RemoteExecutionStatus remoteExecutionStatus, FileEntryInfo[] extensionFiles, string platform)
			: base(loadedLibraries, baseLibraries, status, remoteExecutionStatus, extensionFiles)
		{
			this.Platform = platform;
		}

		public AgentInfo2(AgentInfo info)
			: this(info.LoadedLibraries, info.BaseLibraries, info.Status, info.RemoteExecutionStatus, info.ExtensionFiles, "Unknown")
		{
		}

		[PersistentAttribute]
		public string Platform { get; private set; }
	}
}
