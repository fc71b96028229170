/*
 * Command that runs a named remote command from a packaged remote action with the persisted
 * arguments, and returns whatever the remote command manager returns.
 */
using System;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;
using System.Xml.Schema;
using Privobex.BuildMaster;
using Privobex.BuildMaster.Agents.Commands;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class ExecuteCommand : AgentCommandBase
	{
		public ExecuteCommand() : base()
		{
		}
		[PersistentAttribute]
		public PackagedRemoteAction Package { get; set; }
		[PersistentAttribute]
		public string CommandName { get; set; }
		[PersistentAttribute]
		public string[] CommandArguments { get; set; }

		/// <summary>
		/// Throws while the host is locked, which is how LockForUpdate keeps this command from
		/// starting during an update.
		/// </summary>
		public override object Execute(IAgentHost host)
		{
			if (host.IsLocked)
				throw new InvalidOperationException("Agent is locked.");
			return RemoteCommandManager.ExecuteCommand(Package, CommandName, CommandArguments);
		}
	}
}
