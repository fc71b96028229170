/*
 * Checks that GetAgentInfo, going through the command path, returns an AgentInfo2. It must report
 * Active status, the host's platform, the test extension among loaded libraries, the agent library
 * among base ones, and a single extension file. AUtil.GetAgentInfo called directly must agree on
 * loaded libraries and extension files.
 */
using Example;
using Privobex.BuildMaster.Agents;
using Xunit;

namespace Tests
{
	public class AgentInfoTests
	{
		[Fact]
		public void AgentInfoListsExtensionsAndPlatform()
		{
			ExampleHost host = TestAgent.CreateHost();
			AgentInfo2 info = (AgentInfo2)new ExampleAgent(host).GetAgentInfo();
			Assert.Equal(AgentStatuses.Active, info.Status);
			Assert.Equal(host.Platform, info.Platform);
			Assert.Contains(info.LoadedLibraries, name => name.StartsWith("Extension,"));
			Assert.Contains(info.BaseLibraries, name => name.StartsWith("Privobex.BuildMaster.Agents,"));
			Assert.Equal("Extension.dll", Assert.Single(info.ExtensionFiles).Name);

			AgentInfo local = AUtil.GetAgentInfo();
			Assert.Equal(info.LoadedLibraries, local.LoadedLibraries);
			Assert.Equal("Extension.dll", Assert.Single(local.ExtensionFiles).Name);
		}
	}
}
