/*
 * Holds the file entries of one folder, as built by Files.GetDirectoryEntry.
 */
namespace Privobex.BuildMaster.Util
{
	public sealed class DirectoryEntryInfo
	{
		public DirectoryEntryInfo(FileEntryInfo[] files)
		{
			this.Files = files;
		}

		public FileEntryInfo[] Files { get; private set; }
	}
}
