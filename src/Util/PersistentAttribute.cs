/*
 * Marks the properties that PersistedObjectManager writes and reads back.
 */
using System;

namespace Privobex.BuildMaster.Util
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class PersistentAttribute : Attribute
	{
	}
}
