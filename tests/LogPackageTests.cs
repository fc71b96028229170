/*
 * Writes two log files and expects DownloadLogPackage to return a zip whose a.log and b.log
 * entries hold the same text. The relative path assumes that the configured log folder is
 * agent/Logs under the working directory.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Example;
using Xunit;

namespace Tests
{
	public class LogPackageTests
	{
		[Fact]
		public void LogPackageZipsLogFiles()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			File.WriteAllText(Path.Combine("agent", "Logs", "a.log"), "first");
			File.WriteAllText(Path.Combine("agent", "Logs", "b.log"), "second");
			using (ZipFile zip = new ZipFile(new MemoryStream(agent.DownloadLogPackage())))
			{
				Assert.Equal("first", new StreamReader(zip.GetInputStream(zip.GetEntry("a.log"))).ReadToEnd());
				Assert.Equal("second", new StreamReader(zip.GetInputStream(zip.GetEntry("b.log"))).ReadToEnd());
			}
		}
	}
}
