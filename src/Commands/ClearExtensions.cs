/*
 * Command that deletes the contents of the configured agent extensions folder and returns null,
 * without checking whether the host is locked.
 */
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class ClearExtensions : AgentCommandBase
	{
		public ClearExtensions()
			: base()
		{
		}

		public override object Execute(IAgentHost host)
		{
			Privobex.BuildMaster.Util.Files.ClearFolder(AgentConfig.AgentExtensionsPath, true);
			return null;
		}
	}
}
