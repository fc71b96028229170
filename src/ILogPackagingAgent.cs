/*
 * An agent that can return its logs as one byte package.
 */
namespace Privobex.BuildMaster.Agents
{
	public interface ILogPackagingAgent : IAgent
	{
		byte[] DownloadLogPackage();
	}
}
