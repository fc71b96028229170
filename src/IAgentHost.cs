/*
 * Host services that agent commands use: locking, restart, bin path, platform and committing core
 * updates.
 */
namespace Privobex.BuildMaster.Agents
{
	public interface IAgentHost
	{
		bool IsLocked { get; }
		string BinPath { get; }
		string Platform { get; }
		void Lock();
		void Unlock();
		void Restart();
		void CommitCoreUpdate();
	}
}
