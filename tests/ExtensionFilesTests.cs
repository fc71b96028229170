/*
 * Exercises the extension and core file commands against a freshly recreated agent folder. It
 * checks that clearing extensions also removes subfolders and that updating writes files while
 * treating empty content as a delete. It checks that bad names or mismatched arrays are refused
 * without writing outside the folder. It checks that a core update decompresses staged content,
 * commits it into the bin folder and removes the staging folder.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using ICSharpCode.SharpZipLib.GZip;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Extensibility;
using Xunit;

namespace Tests
{
	public class ExtensionFilesTests
	{
		[Fact]
		public void ClearExtensionsEmptiesFolder()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			// The subfolder lets the test show that ClearExtensions removes folders as well as the
			// copied extension file.
			Directory.CreateDirectory(Path.Combine(ExtensionsManager.ExtensionsPath, "sub"));
			agent.ClearExtensions();
			Assert.Empty(Directory.GetFileSystemEntries(ExtensionsManager.ExtensionsPath));
		}

		[Fact]
		public void UpdateExtensionsWritesAndDeletesFiles()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			// Writes a.txt and b.txt. The direct call then sends zero-length content for a.txt and
			// for the test extension, which the test expects to delete both, leaving only b.txt
			// with bytes 2 and 3.
			agent.UpdateExtensions(new[] { "a.txt", "b.txt" }, new[] { new byte[] { 1 }, new byte[] { 2, 3 } });
			AUtil.UpdateExtensions(new[] { "a.txt", "Extension.dll" }, new[] { new byte[0], new byte[0] });
			string file = Assert.Single(Directory.GetFiles(ExtensionsManager.ExtensionsPath));
			Assert.Equal(new byte[] { 2, 3 }, File.ReadAllBytes(file));
		}

		[Fact]
		public void UpdateExtensionsRefusesBadInput()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			// A name with a parent segment and a name list longer than the byte list must both
			// raise ArgumentException through the command path. The final assertion checks that
			// nothing landed beside the extension folder.
			Assert.Throws<ArgumentException>(() => agent.UpdateExtensions(new[] { "../a.txt" }, new[] { new byte[] { 1 } }));
			Assert.Throws<ArgumentException>(() => agent.UpdateExtensions(new[] { "a.txt", "b.txt" }, new[] { new byte[] { 1 } }));
			// An empty name list with one byte array must raise ArgumentNullException on the
			// direct call.
			Assert.Throws<ArgumentNullException>(() => AUtil.UpdateExtensions(new string[0], new[] { new byte[] { 1 } }));
			Assert.False(File.Exists(Path.Combine(ExtensionsManager.ExtensionsPath, "..", "a.txt")));
		}

		[Fact]
		public void UpdateCoreStagesFilesAndCommits()
		{
			ExampleHost host = TestAgent.CreateHost();
			File.WriteAllText(Path.Combine(host.BinPath, "old.dll"), "old");
			MemoryStream compressed = new MemoryStream();
			// Gzip content of bytes 7 and 8, to match the Compressed option below.
			using (GZipOutputStream gzip = new GZipOutputStream(compressed))
				gzip.Write(new byte[] { 7, 8 }, 0, 2);

			// new.dll carries data and old.dll has zero bytes. So after CommitCoreUpdate, new.dll
			// must hold 7 and 8 and old.dll must be deleted. The extension folder is also expected
			// to be empty afterwards.
			UpdateCore command = new UpdateCore { AssemblyFileNames = new[] { "new.dll", "old.dll" }, AssemblyBytes = new[] { compressed.ToArray(), new byte[0] }, Options = FileUpdateOptions.Compressed };
			new ExampleAgent(host).Send(command);
			Assert.Equal(new byte[] { 7, 8 }, File.ReadAllBytes(Path.Combine(host.BinPath, "new.dll")));
			Assert.False(File.Exists(Path.Combine(host.BinPath, "old.dll")));
			Assert.False(Directory.Exists(Path.Combine(host.BinPath, "_tmp")));
			Assert.Empty(Directory.GetFiles(ExtensionsManager.ExtensionsPath));

			// The direct call with a folder name is expected to write into that subfolder of the
			// test run's base directory.
			AUtil.UpdateCore(new[] { "a.txt" }, new[] { new byte[] { 1 } }, "sub");
			Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "sub", "a.txt")));
		}
	}
}
