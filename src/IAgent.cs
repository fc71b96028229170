/*
 * The smallest agent contract: report its state as an AgentInfo.
 */
namespace Privobex.BuildMaster.Agents
{
	public interface IAgent
	{
		AgentInfo GetAgentInfo();
	}
}
