/*
 * Loads each file in the configured extension folder as an assembly and returns a table of path
 * and assembly rows. Files that fail to load are skipped, and a missing or unset folder gives an
 * empty table. PersistedObjectManager.FindType searches these assemblies.
 */
using System.Data;
using System.IO;
using System.Reflection;

namespace Privobex.BuildMaster.Extensibility
{
	public static class ExtensionsManager
	{
		public static string ExtensionsPath { get; set; }

		public static DataTable GetAssemblies()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Extension_Path", typeof(string));
			table.Columns.Add("Extension_Assembly", typeof(Assembly));
			if (Directory.Exists(ExtensionsPath))
			{
				foreach (string path in Directory.GetFiles(ExtensionsPath))
				{
					try
					{
						table.Rows.Add(path, Assembly.LoadFrom(path));
					}
					catch
					{
					}
				}
			}
			return table;
		}
	}
}
