/*
 * Agent operations for replacing extensions and core files, locking around updates, and
 * restarting.
 */
namespace Privobex.BuildMaster.Agents
{
	public interface IUpdateableAgent : IAgent
	{
		void ClearExtensions();
		void UpdateExtensions(string[] extensionNames, byte[][] extensionBytes);
		void UpdateCore(string[] assemblyFileNames, byte[][] assemblyBytes);
		void LockForUpdate();
		void Unlock();
		void Restart();
	}
}
