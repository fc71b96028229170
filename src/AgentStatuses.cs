/*
 * Active when no remote command runs and Busy while one does, as the tests expect.
 */
namespace Privobex.BuildMaster.Agents
{
	public enum AgentStatuses
	{
		Active,
		Busy
	}
}
