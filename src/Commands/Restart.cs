/*
 * Command that asks the host to restart itself and returns null, without checking whether the host
 * is locked.
 */
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster;
using Privobex.BuildMaster.Util.Persistence;

namespace Privobex.BuildMaster.Agents.Commands
{
	public sealed class Restart : AgentCommandBase
	{
		public Restart()
		{
		}
		public override object Execute(IAgentHost host)
		{
			host.Restart();
			return null;
		}
	}
}
