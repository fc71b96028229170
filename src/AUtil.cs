/*
 * Static helpers that report an agent's state and replace files on disk. GetAgentInfo collects the
 * full names of extension assemblies that were loaded from a path. It adds every file in the
 * application directory that loads as an assembly, and pairs both lists with the current remote
 * execution status. UpdateExtensions and UpdateCore take parallel arrays of file names and bytes,
 * where a null or empty byte entry means delete, and route each name through CombineWithinFolder.
 * ClearExtensions empties the agent extensions folder.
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

namespace Privobex.BuildMaster.Agents
{
    public static class AUtil
    {
        public const string BuildMasterWebserviceNamespace = "http://privobex.com/webservices/BuildMaster/agentWebService";

        /// <summary>
        /// The status is Busy whenever the remote command manager returns a non-null status object,
        /// and Active otherwise. The object itself is passed along too, together with the file list
        /// of the agent extensions folder.
        /// </summary>
        public static AgentInfo GetAgentInfo()
        {
            List<string> loadedLibraries = new List<string>();
            DataTable allExtensions = ExtensionsManager.GetAssemblies();
            foreach (DataRow row in allExtensions.Rows)
            {
                // Only rows with a path are counted, and only when the assembly cell holds an
                // Assembly, because the as cast turns any other value into null.
                if (!Convert.IsDBNull(row["Extension_Path"]))
                {
                    Assembly a = row["Extension_Assembly"] as Assembly;

                    if (a != null)
                    {
                        loadedLibraries.Add(a.FullName);
                    }
                }
            }

            List<string> baseLibraries = new List<string>();

            // RelativeSearchPath may be null, in which case only the base directory is scanned,
            // and only its top-level files.
            string appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath ?? string.Empty);
            string[] libraryPaths = Directory.GetFiles(appDir);

            foreach (string s in libraryPaths)
            {
                try
                {
                    // LoadFrom is tried on every file, so files that are not assemblies, such as
                    // configs, fall through to the catch. Each file that does load is brought into
                    // the current domain.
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

            return new AgentInfo(loadedLibraries.ToArray(), baseLibraries.ToArray(), agentStatus == null ? AgentStatuses.Active : AgentStatuses.Busy, agentStatus, Files.GetDirectoryEntry(AgentConfig.AgentExtensionsPath).Files);
        }
        public static void ClearExtensions()
        {
            Files.ClearFolder(AgentConfig.AgentExtensionsPath, true);
        }

        /// <summary>
        /// Every precondition throws before any file is touched. Entry i of extensionBytes belongs
        /// to extensionNames[i]: a null or empty entry deletes that file if it exists, and anything
        /// else overwrites it. A name that resolves outside the folder throws mid-loop, and earlier
        /// entries stay applied.
        /// </summary>
        public static void UpdateExtensions(string[] extensionNames, byte[][] extensionBytes)
        {
            string AgentExtensionsPath = AgentConfig.AgentExtensionsPath;
            if (extensionNames == null || extensionNames.Length == 0)
                throw new ArgumentNullException("assemblyFileNames");
            if (extensionBytes == null || extensionBytes.Length == 0)
                throw new ArgumentNullException("assemblyBytes");
            if (extensionNames.Length != extensionBytes.Length)
                throw new ArgumentException("FileNames and Bytes must be arrays of same length");
            if (string.IsNullOrEmpty(AgentExtensionsPath))
                throw new InvalidOperationException("ExtensionsPath has not been set");

            for (int i = 0; i < extensionNames.Length; i++)
            {
                string fullPath = CombineWithinFolder(AgentExtensionsPath, extensionNames[i]);
                if (extensionBytes[i] == null || extensionBytes[i].Length == 0)
                {
                    if (File.Exists(fullPath))
                        File.Delete(fullPath);
                }
                else
                    File.WriteAllBytes(fullPath, extensionBytes[i]);
            }
        }

        /// <summary>
        /// The extensions manager's folder is cleared first, then files are written into subpath
        /// under the application directory, which is created when needed. File.Delete on a missing
        /// file in that folder does nothing.
        /// </summary>
        public static void UpdateCore(string[] assemblyFileNames, byte[][] assemblyBytes, string subpath)
        {
            if (assemblyFileNames == null || assemblyFileNames.Length == 0)
                throw new ArgumentNullException("assemblyFileNames");
            if (assemblyBytes == null || assemblyBytes.Length == 0)
                throw new ArgumentNullException("assemblyBytes");
            if (assemblyFileNames.Length != assemblyBytes.Length)
                throw new ArgumentException("FileNames and Bytes must be arrays of same length");

            //clear the custom extensions folder
            if (Directory.Exists(ExtensionsManager.ExtensionsPath))
                Files.ClearFolder(ExtensionsManager.ExtensionsPath);

            //figure out the the root agent folder
            string appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath ?? "");
            if (!string.IsNullOrEmpty(appDir))
            {
                appDir = Path.Combine(appDir, subpath);
                Directory.CreateDirectory(appDir);
            }
            //loop through arrays and write out bytes
            for (int i = 0; i < assemblyFileNames.Length; i++)
            {
                string fullPath = CombineWithinFolder(appDir, assemblyFileNames[i]);
                if (assemblyBytes[i] == null || assemblyBytes[i].Length == 0)
                {
                    File.Delete(fullPath);
                }
                else
                    File.WriteAllBytes(fullPath, assemblyBytes[i]);
            }
        }

        /// <summary>
        /// Resolves fileName against folder and rejects any result that escapes it. With folder
        /// C:\ext, 'a.dll' gives C:\ext\a.dll, while '..\b.dll' normalizes to C:\b.dll, fails the
        /// prefix test and throws. The appended separator keeps C:\ext2\x.dll from matching C:\ext,
        /// and the comparison ignores case.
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
