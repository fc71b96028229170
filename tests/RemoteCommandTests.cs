/*
 * Runs the Greeter action through ExecuteCommand and checks the status that RemoteCommandManager
 * records. The second test starts a two-second Wait on a worker task and spins until the status
 * appears. It then expects Busy with the command name, and Active both after the task ends and
 * after a command that throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Example;
using Privobex.BuildMaster.Agents;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Xunit;

namespace Tests
{
	public class RemoteCommandTests
	{
		/// <summary>
		/// Every command rebuilds a Greeter from GreeterXml, so Greeting is "Hello".
		/// </summary>
		private static ExecuteCommand Command(string name, params string[] args)
		{
			return new ExecuteCommand { Package = new PackagedRemoteAction { ActionXml = TestAgent.GreeterXml }, CommandName = name, CommandArguments = args };
		}

		[Fact]
		public void ExecuteCommandRunsExtensionAction()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			Assert.Equal("Hello, a b", agent.Send(Command("Greet", "a", "b")));
		}

		[Fact]
		public async Task AgentIsBusyOnlyWhileCommandRuns()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			Task running = Task.Run(() => agent.Send(Command("Wait", "2000")));
			// Waits up to five seconds for the worker to set the status, so the Busy check doesn't
			// run before the command starts.
			Assert.True(SpinWait.SpinUntil(() => RemoteCommandManager.GetRemoteExecutionStatus() != null, 5000));
			AgentInfo busy = agent.GetAgentInfo();
			Assert.Equal(AgentStatuses.Busy, busy.Status);
			Assert.Equal("Wait", busy.RemoteExecutionStatus.CommandName);
			await running;
			Assert.Equal(AgentStatuses.Active, agent.GetAgentInfo().Status);

			// Unknown throws inside the action, yet the finally in ExecuteCommand still clears the
			// status, so the agent reads Active again.
			Assert.Throws<NotSupportedException>(() => agent.Send(Command("Unknown")));
			Assert.Equal(AgentStatuses.Active, agent.GetAgentInfo().Status);
		}
	}
}
