/*
 * Command that stages new core files for the agent. It clears the extensions manager's folder,
 * writes each supplied file into a _tmp folder under the host's bin path, and then asks the host
 * to commit the update. File names and byte arrays are parallel, and Options decides whether the
 * bytes are raw or gzip-compressed.
 */
using System;
using System.IO;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster;
using Privobex.BuildMaster.Util.Persistence;
using Privobex.BuildMaster.Agents;
using ICSharpCode.SharpZipLib.GZip;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class UpdateCore : AgentCommandBase
	{
		public UpdateCore()
			: base()
		{
		}
		[PersistentAttribute]
		public string[] AssemblyFileNames { get; set; }
		[PersistentAttribute]
		public byte[][] AssemblyBytes { get; set; }
		/// <summary>
		/// Options is not persisted itself; PersistentOptions carries it as an int. For example,
		/// Compressed is stored as 1 and cast back to the enum on read.
		/// </summary>
		public FileUpdateOptions Options { get; set; }
		[PersistentAttribute]
		int PersistentOptions { get { return (int)this.Options; } set { this.Options = (FileUpdateOptions)value; } }

		public override object Execute(IAgentHost host)
		{
			// These checks run before any folder is cleared or written, so invalid input changes
			// nothing on disk.
			if (AssemblyFileNames == null || this.AssemblyFileNames.Length == 0)
				throw new ArgumentNullException("assemblyFileNames");
			if (AssemblyBytes == null || AssemblyBytes.Length == 0)
				throw new ArgumentNullException("assemblyBytes");
			if (AssemblyFileNames.Length != AssemblyBytes.Length)
				throw new ArgumentException("FileNames and Bytes must be arrays of same length");

			//clear the custom extensions folder
			if (Directory.Exists(ExtensionsManager.ExtensionsPath))
				Files.ClearFolder(ExtensionsManager.ExtensionsPath);

			string appDir = host.BinPath;
			appDir = Path.Combine(appDir, "_tmp");
			Directory.CreateDirectory(appDir);

			//loop through arrays and write out bytes
			for (int i = 0; i < AssemblyFileNames.Length; i++)
			{
				string fullPath = CombineWithinFolder(appDir, AssemblyFileNames[i]);
				// A null or empty entry produces a zero-length file in the staging folder; nothing
				// is deleted here.
				if (AssemblyBytes[i] == null || AssemblyBytes[i].Length == 0)
				{
					//this just "deletes" engine-owned assemblies
					File.WriteAllBytes(fullPath, new byte[0]);
				}
				else if ((Options & FileUpdateOptions.Compressed) != 0)
				{
					// Each entry is its own gzip stream, copied 8 KB at a time until Read returns
					// 0. File.Create overwrites any file already staged under that name.
					using (MemoryStream ms = new MemoryStream(AssemblyBytes[i], false))
					using (GZipInputStream ios = new GZipInputStream(ms))
					using (FileStream fs = File.Create(fullPath))
					{
						byte[] buffer = new byte[8192];
						int byteCount;
						while ((byteCount = ios.Read(buffer, 0, buffer.Length)) > 0)
							fs.Write(buffer, 0, byteCount);
					}
				}
				else
				{
					File.WriteAllBytes(fullPath, AssemblyBytes[i]);
				}
			}

			// Reached only after every file is staged, so an exception on any entry skips the
			// commit.
			host.CommitCoreUpdate();

			return null;
		}

		/// <summary>
		/// Rejects names that resolve outside the _tmp folder, such as ..\x.dll, using a
		/// case-insensitive prefix test against the folder plus a separator.
		/// </summary>
		private static string CombineWithinFolder(string folder, string fileName)
		{
			string root = Path.GetFullPath(folder);
			string fullPath = Path.GetFullPath(Path.Combine(root, fileName));
			string rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException(string.Format("File name '{0}' is outside the target folder.", fileName));
			return fullPath;
		}

	}
}
