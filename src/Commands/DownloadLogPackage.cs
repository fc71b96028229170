using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class DownloadLogPackage : AgentCommandBase
	{
		public DownloadLogPackage()
		{
		}

		public override object Execute(IAgentHost host)
		{
			return null;
		}
	}
}
