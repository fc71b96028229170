/*
 * Command that zips every top-level file in the agent logs folder into memory and returns the
 * archive bytes, naming each entry by its file name alone.
 */
using System.IO;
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
			MemoryStream stream = new MemoryStream();
			using (ZipOutputStream zip = new ZipOutputStream(stream))
			{
				foreach (string file in Directory.GetFiles(AgentConfig.AgentLogsPath))
				{
					byte[] bytes = File.ReadAllBytes(file);
					zip.PutNextEntry(new ZipEntry(Path.GetFileName(file)));
					zip.Write(bytes, 0, bytes.Length);
				}
			}
			// The bytes are read after the zip stream is disposed, so the archive is complete, and
			// MemoryStream.ToArray still works on a closed stream.
			return stream.ToArray();
		}
	}
}
