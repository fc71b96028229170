/*
 * Command that locks the host and returns null. While the lock holds, ExecuteCommand and
 * ExecuteMethodOnPersistedObject throw instead of running.
 */
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster;
using Privobex.BuildMaster.Util.Persistence;
using Privobex.BuildMaster.Agents;

namespace Privobex.BuildMaster.Agents.Commands
{
	public sealed class LockForUpdate : AgentCommandBase
	{
		public LockForUpdate()
		{
		}

		public override object Execute(IAgentHost host)
		{
			host.Lock();
			return null;
		}
	}
}
