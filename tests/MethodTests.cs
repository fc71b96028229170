/*
 * Calls Greeter methods through ExecuteMethodOnPersistedObject. While the host is locked, the call
 * must fail with InvalidOperationException "Agent is locked.". After Unlock it must succeed, with
 * 3 arriving as Wednesday. The second test expects distinct errors for too few arguments and for
 * an out parameter, and expects the method's own FormatException, with its message, to reach the
 * caller.
 */
using System;
using Example;
using Xunit;

namespace Tests
{
	public class MethodTests
	{
		[Fact]
		public void LockedAgentRefusesMethodsUntilUnlocked()
		{
			ExampleHost host = TestAgent.CreateHost();
			ExampleAgent agent = new ExampleAgent(host);
			agent.LockForUpdate();
			Assert.True(host.IsLocked);
			Assert.Equal("Agent is locked.", Assert.Throws<InvalidOperationException>(() => agent.Send(TestAgent.Method("Greet", 3, "Bob"))).Message);
			agent.Unlock();
			Assert.Equal("Hello, Bob, it is Wednesday", agent.Send(TestAgent.Method("Greet", 3, "Bob")));
		}

		[Fact]
		public void MethodLookupAndErrors()
		{
			ExampleAgent agent = new ExampleAgent(TestAgent.CreateHost());
			Assert.Throws<ArgumentOutOfRangeException>(() => agent.Send(TestAgent.Method("Greet", "Bob")));
			Assert.Throws<InvalidOperationException>(() => agent.Send(TestAgent.Method("TryGreet", new object[] { null })));
			Assert.Equal("bad", Assert.Throws<FormatException>(() => agent.Send(TestAgent.Method("Fail", "bad"))).Message);
		}
	}
}
