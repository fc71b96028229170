/*
 * Checks the updater helpers against an in-process host. RestartAgent must send a restart that
 * shows up in agent.log, and must give up with TimeoutException when the agent has no host to
 * answer. UpdateCore reads Agents.zip from the test base folder. It must install root entries and
 * entries under the host's platform folder flat into the bin folder, skip other platform folders,
 * leave the agent unlocked, and end its log with "Update complete.".
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Example;
using Privobex.BuildMaster.Agents;
using Xunit;

namespace Tests
{
	public class UpdaterTests
	{
		[Fact]
		public void RestartWaitsForAgentToAnswer()
		{
			AgentUpdater.RestartAgent(new ExampleAgent(TestAgent.CreateHost()), 60);
			Assert.Contains("Restart", File.ReadAllText(Path.Combine("agent", "Logs", "agent.log")));
			Assert.Throws<TimeoutException>(() => AgentUpdater.RestartAgent(new ExampleAgent(null), 5));
		}

		[Fact]
		public void UpdateCoreUploadsRootAndPlatformEntries()
		{
			ExampleHost host = TestAgent.CreateHost();
			// A 1,500,000-byte payload from a generator seeded with 1, so each run uses the same
			// bytes. The byte-for-byte check shows it arrives whole.
			byte[] large = new byte[1500000];
			new Random(1).NextBytes(large);
			using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(AppContext.BaseDirectory, "Agents.zip"))))
			{
				// The entry under host.Platform should land as BinPath/native.so. The entry under
				// other matches no platform and should be skipped.
				foreach (var entry in new[] { ("core.dll", large), (host.Platform + "/native.so", new byte[] { 1 }), ("other/other.so", new byte[] { 2 }) })
				{
					zip.PutNextEntry(new ZipEntry(entry.Item1));
					zip.Write(entry.Item2, 0, entry.Item2.Length);
				}
			}

			StringWriter log = new StringWriter();
			AgentUpdater.UpdateCore(new ExampleAgent(host), log, true);
			Assert.Equal(large, File.ReadAllBytes(Path.Combine(host.BinPath, "core.dll")));
			Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(host.BinPath, "native.so")));
			Assert.False(File.Exists(Path.Combine(host.BinPath, "other.so")));
			Assert.False(host.IsLocked);
			Assert.EndsWith("Update complete." + Environment.NewLine, log.ToString());
		}
	}
}
