/*
 * Name, size in bytes and last write time of one file, persisted so it can travel inside
 * AgentInfo. Files.GetDirectoryEntry fills in the time as UTC.
 */
using System;

namespace Privobex.BuildMaster.Util
{
	public sealed class FileEntryInfo
	{
		private FileEntryInfo()
		{
		}

		public FileEntryInfo(string name, long size, DateTime lastWriteDate)
		{
			this.Name = name;
			this.Size = size;
			this.LastWriteDate = lastWriteDate;
		}

		[PersistentAttribute]
		public string Name { get; private set; }
		[PersistentAttribute]
		public long Size { get; private set; }
		[PersistentAttribute]
		public DateTime LastWriteDate { get; private set; }
	}
}
