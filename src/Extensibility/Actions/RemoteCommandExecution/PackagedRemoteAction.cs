/*
 * Carries an action's persisted XML so that RemoteCommandManager can rebuild the action.
 */
using Privobex.BuildMaster.Util;

namespace Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution
{
	public sealed class PackagedRemoteAction
	{
		[PersistentAttribute]
		public string ActionXml { get; set; }
	}
}
