/*
 * Command that writes or removes extension files in the configured agent extensions folder from
 * parallel arrays of names and bytes. A null or empty byte entry means delete. It returns null and
 * does not check the host lock.
 */
using System;
using System.IO;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class UpdateExtensions : AgentCommandBase
	{
		public UpdateExtensions()
			: base()
		{
		}
		[PersistentAttribute]
		public string[] ExtensionNames { get; set; }
		[PersistentAttribute]
		public byte[][] ExtensionBytes { get; set; }

        /// <summary>
        /// Every precondition is checked before any file changes: both arrays must be non-empty and
        /// of equal length, and the extensions path must be configured.
        /// </summary>
        public override object Execute(IAgentHost host)
        {
			string AgentExtensionsPath = AgentConfig.AgentExtensionsPath;
            if (ExtensionNames == null || ExtensionNames.Length == 0)
                throw new ArgumentNullException("assemblyFileNames");
            if (ExtensionBytes == null || ExtensionBytes.Length == 0)
                throw new ArgumentNullException("assemblyBytes");
			if (ExtensionNames.Length != ExtensionBytes.Length)
                throw new ArgumentException("FileNames and Bytes must be arrays of same length");
            if (string.IsNullOrEmpty(AgentExtensionsPath))
                throw new InvalidOperationException("ExtensionsPath has not been set");

			for (int i = 0; i < ExtensionNames.Length; i++)
			{
				// A name that resolves outside the folder throws here, and entries written earlier
				// in the loop stay in place.
				string fullPath = CombineWithinFolder(AgentExtensionsPath, ExtensionNames[i]);
				if (ExtensionBytes[i] == null || ExtensionBytes[i].Length == 0)
				{
					// When the folder exists, File.Delete does nothing for a missing file, so
					// removing a name that was never installed succeeds.
					File.Delete(fullPath);
				}
				else
					File.WriteAllBytes(fullPath, ExtensionBytes[i]);
			}
            return null; 
        }

		/// <summary>
		/// Accepts a name only when its full path starts with the folder plus a separator, compared
		/// case-insensitively; for example, ..\a.dll throws.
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
