// Example: plays the build server's side, which sends each call to the agent service as a command.
using System;
using System.IO;
using System.Xml.Serialization;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Util.Persistence;

namespace Example
{
	/// <summary>
	/// Implements each agent operation by building the matching command and passing it to Send, so
	/// every call takes the same serialize, run and deserialize path.
	/// </summary>
	public class ExampleAgent : IUpdateableAgent, ILogPackagingAgent
	{
		/// <summary>
		/// Send calls Run on this host for every command.
		/// </summary>
		private readonly ExampleHost host;

		public ExampleAgent(ExampleHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Serializes the command to persisted XML, has the host run it, and reads back
		/// CommandResult XML in the namespace the host writes. A non-empty ExceptionType is rebuilt
		/// through its (string, Exception) constructor, falling back to Exception when the name
		/// can't be resolved. The caller gets the agent's error type and message but not its stack
		/// trace. Otherwise an empty Result gives null and any other text is deserialized.
		/// </summary>
		public object Send(AgentCommandBase command)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(CommandResult), AUtil.BuildMasterWebserviceNamespace);
			CommandResult result = (CommandResult)serializer.Deserialize(new StringReader(this.host.Run(command.ToPersistedXml())));
			if (result.ExceptionType != "")
			{
				Type type = Type.GetType(result.ExceptionType) ?? typeof(Exception);
				throw (Exception)type.GetConstructor(new Type[] { typeof(string), typeof(Exception) }).Invoke(new object[] { result.ExceptionMessage, null });
			}
			return result.Result == "" ? null : PersistedObjectManager.DeSerializeFromPersistedObjectXml(result.Result);
		}

		public AgentInfo GetAgentInfo()
		{
			// The cast also accepts subclasses, and the tests expect an AgentInfo2 here.
			return (AgentInfo)this.Send(new GetAgentInfo());
		}

		public void ClearExtensions()
		{
			this.Send(new ClearExtensions());
		}

		public void UpdateExtensions(string[] extensionNames, byte[][] extensionBytes)
		{
			this.Send(new UpdateExtensions { ExtensionNames = extensionNames, ExtensionBytes = extensionBytes });
		}

		public void UpdateCore(string[] assemblyFileNames, byte[][] assemblyBytes)
		{
			this.Send(new UpdateCore { AssemblyFileNames = assemblyFileNames, AssemblyBytes = assemblyBytes });
		}

		public void LockForUpdate()
		{
			this.Send(new LockForUpdate());
		}

		public void Unlock()
		{
			this.Send(new Unlock());
		}

		public void Restart()
		{
			this.Send(new Restart());
		}

		public byte[] DownloadLogPackage()
		{
			return (byte[])this.Send(new DownloadLogPackage());
		}
	}
}
