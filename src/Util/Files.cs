/*
 * ClearFolder deletes the files directly inside a folder, and when recursive is true it also
 * deletes each subfolder with its contents. The one-argument overload keeps subfolders.
 * GetDirectoryEntry lists top-level files only, with UTC write times.
 */
using System.IO;
using System.Linq;

namespace Privobex.BuildMaster.Util
{
	public static class Files
	{
		public static void ClearFolder(string path)
		{
			ClearFolder(path, false);
		}

		public static void ClearFolder(string path, bool recursive)
		{
			foreach (string file in Directory.GetFiles(path))
				File.Delete(file);
			if (recursive)
			{
				foreach (string folder in Directory.GetDirectories(path))
					Directory.Delete(folder, true);
			}
		}

		public static DirectoryEntryInfo GetDirectoryEntry(string path)
		{
			return new DirectoryEntryInfo(new DirectoryInfo(path).GetFiles().Select(f => new FileEntryInfo(f.Name, f.Length, f.LastWriteTimeUtc)).ToArray());
		}
	}
}
