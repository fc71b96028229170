/*
 * Command that reports the agent's state as an AgentInfo2, adding the host's platform. It gathers
 * extension assemblies loaded from a path, every file in the application directory that loads as
 * an assembly, the remote execution status with Active or Busy derived from it, and the files in
 * the agent extensions folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class GetAgentInfo : AgentCommandBase
	{
		public GetAgentInfo()
			: base()
		{
		}
		public override object Execute(IAgentHost host)
		{
			List<string> loadedLibraries = new List<string>();
			DataTable allExtensions = ExtensionsManager.GetAssemblies();
			foreach (DataRow row in allExtensions.Rows)
			{
				if (!Convert.IsDBNull(row["Extension_Path"]))
				{
					Assembly a = row["Extension_Assembly"] as Assembly;
					if (a != null)
						loadedLibraries.Add(a.FullName);
				}
			}

			List<string> baseLibraries = new List<string>();

			string appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath ?? "");
			string[] libraryPaths = Directory.GetFiles(appDir);

			foreach (string s in libraryPaths)
			{
				try
				{
					// Files that are not assemblies throw here and are left out of the list.
					Assembly a = Assembly.LoadFrom(s);
					baseLibraries.Add(a.FullName);
				}
				catch
				{
					/*it's ok if we can't load the library, it's
					just not a library. */
				}
			}

			RemoteExecutionStatus agentStatus = RemoteCommandManager.GetRemoteExecutionStatus();

			// The platform is what separates this result from a plain AgentInfo.
			return new AgentInfo2(loadedLibraries.ToArray(), baseLibraries.ToArray(), agentStatus == null ? AgentStatuses.Active : AgentStatuses.Busy, agentStatus, Files.GetDirectoryEntry(AgentConfig.AgentExtensionsPath).Files, host.Platform);
		}
	}
}
