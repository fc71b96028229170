/*
 * Exposes the agent's extensions and logs folder paths as static properties, each read by key
 * through one private instance constructed with the name Agent.
 */
using Privobex.BuildMaster.Configuration;

namespace Privobex.BuildMaster.Agents
{
	internal sealed class AgentConfig : BuildMasterConfig
	{
		private static readonly AgentConfig instance = new AgentConfig();

		private AgentConfig()
			: base("Agent")
		{ }

		public static string AgentExtensionsPath
		{
			get { return instance.ReadValue("AgentExtensionsPath"); }
		}

		public static string AgentLogsPath
		{
			get { return instance.ReadValue("AgentLogsPath"); }
		}
	}
}
