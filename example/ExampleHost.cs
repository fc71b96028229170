// Example: plays the agent service, which hands the commands an IAgentHost; Restart is a stand-in.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Util.Persistence;

namespace Example
{
	/// <summary>
	/// Executes persisted commands in process against its own state: a lock flag, a bin folder, and
	/// the extension and log folders named by AgentConfig.
	/// </summary>
	public class ExampleHost : IAgentHost
	{
		/// <summary>
		/// Set by Lock and cleared by Unlock. The host itself never checks it, but the method tests
		/// expect method calls to be refused while it is set.
		/// </summary>
		private bool locked;

		/// <summary>
		/// Creates the extension and log folders if they are missing. It then points
		/// ExtensionsManager at the full extension path, which is a static setting, so the most
		/// recently built host decides it for the whole process.
		/// </summary>
		public ExampleHost(string binPath)
		{
			this.BinPath = binPath;
			Directory.CreateDirectory(AgentConfig.AgentExtensionsPath);
			Directory.CreateDirectory(AgentConfig.AgentLogsPath);
			ExtensionsManager.ExtensionsPath = Path.GetFullPath(AgentConfig.AgentExtensionsPath);
		}

		public bool IsLocked
		{
			get { return this.locked; }
		}

		public string BinPath { get; private set; }

		public string Platform
		{
			// The lower-cased process architecture, e.g. X64 becomes "x64". The updater test names
			// a zip folder after it.
			get { return RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant(); }
		}

		public void Lock()
		{
			this.locked = true;
		}

		public void Unlock()
		{
			this.locked = false;
		}

		public void Restart()
		{
			Console.WriteLine("Agent restarted (stand-in: a real service restarts its process here).");
		}

		/// <summary>
		/// Moves staged files from BinPath/_tmp into BinPath. A zero-length staged file deletes its
		/// target, and any other file overwrites it. The staging folder must exist, and it is
		/// removed before the restart.
		/// </summary>
		public void CommitCoreUpdate()
		{
			string tmp = Path.Combine(this.BinPath, "_tmp");
			foreach (string file in Directory.GetFiles(tmp))
			{
				string target = Path.Combine(this.BinPath, Path.GetFileName(file));
				if (new FileInfo(file).Length == 0)
					File.Delete(target);
				else
					File.Copy(file, target, true);
			}
			Directory.Delete(tmp, true);
			this.Restart();
		}

		/// <summary>
		/// Every outcome, including failures to deserialize or log, comes back as CommandResult XML
		/// rather than as an exception, and Send turns it back into one.
		/// </summary>
		public string Run(string commandXml)
		{
			CommandResult result = new CommandResult();
			try
			{
				AgentCommandBase command = (AgentCommandBase)PersistedObjectManager.DeSerializeFromPersistedObjectXml(commandXml);
				// Appends one line per command, with local time and the command's type name. The
				// restart test looks for "Restart" in this file.
				File.AppendAllText(Path.Combine(AgentConfig.AgentLogsPath, "agent.log"), DateTime.Now + " " + command.GetType().Name + Environment.NewLine);
				object value = command.Execute(this);
				// A null return leaves Result unset, which Send reports as null.
				if (value != null)
					result.Result = PersistedObjectManager.SerializeToPersistedObjectXml(value);
			}
			catch (Exception ex)
			{
				// Replaces any partial result, so a failure never also carries a Result.
				result = new CommandResult(ex);
			}
			StringWriter writer = new StringWriter();
			new XmlSerializer(typeof(CommandResult), AUtil.BuildMasterWebserviceNamespace).Serialize(writer, result);
			return writer.ToString();
		}
	}
}
