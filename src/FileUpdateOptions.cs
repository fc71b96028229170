/*
 * Flags telling UpdateCore whether file bytes arrive gzip-compressed or raw.
 */
using System;

namespace Privobex.BuildMaster.Agents
{
	[Flags]
	public enum FileUpdateOptions
	{
		Default = 0,
		Compressed = 1
	}
}
