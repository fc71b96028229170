using Privobex.BuildMaster.Configuration;

namespace Privobex.BuildMaster.Agents
{
	internal sealed class AgentConfig : BuildMasterConfig
	{
		private static readonly AgentConfig i = new AgentConfig();

		private AgentConfig()
			: base("Agent")
		{ }

		public static string AgentExtensionsPath
		{
			get { return i.ReadValue("AgentExtensionsPath"); }
		}

		public static string AgentLogsPath
		{
			get { return i.ReadValue("AgentLogsPath"); }
		}
	}
}
