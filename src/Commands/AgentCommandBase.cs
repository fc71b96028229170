/*
 * Base for agent commands: subclasses override Execute to act on the host, and ToPersistedXml
 * serializes the command instance.
 */
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster.Util.Persistence;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class AgentCommandBase
	{
		public AgentCommandBase()
		{
		}

		/// <summary>
		/// By default nothing happens on the host and the result is null.
		/// </summary>
		public virtual object Execute(IAgentHost host)
		{
			return null;
		}

		public string ToPersistedXml()
		{
			return PersistedObjectManager.SerializeToPersistedObjectXml(this);
		}
	}
}
