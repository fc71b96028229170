/*
 * Command that rebuilds an object from persisted XML and calls one of its methods by name through
 * reflection. Candidates include public and non-public, instance and static methods. The first one
 * whose name, parameter count and argument types fit wins, and its return value becomes the
 * result. Exceptions thrown inside the called method are rethrown unwrapped.
 */
using System;
using System.Reflection;
using Privobex.BuildMaster.Extensibility;
using Privobex.BuildMaster.Extensibility.Actions.RemoteCommandExecution;
using Privobex.BuildMaster.Util;
using ICSharpCode.SharpZipLib.Zip;
using Privobex.BuildMaster;
using Privobex.BuildMaster.Util.Persistence;

namespace Privobex.BuildMaster.Agents.Commands
{
	public class ExecuteMethodOnPersistedObject : AgentCommandBase
	{
		public ExecuteMethodOnPersistedObject()
			: base()
		{
		}
		[PersistentAttribute]
		public string PersistedObjectXml { get; set; }
		[PersistentAttribute]
		public string MethodName {get;set;}
		[PersistentAttribute]
		public object[] MethodArguments { get; set; }

		public override object Execute(IAgentHost host)
		{
            if (host.IsLocked)
                throw new InvalidOperationException("Agent is locked.");
			
			object agent = PersistedObjectManager.DeSerializeFromPersistedObjectXml(this.PersistedObjectXml);

			//this doesn't support overridden methods - the right way to do this would be to run it through the Type system
			//and then match the arguments supplied with the parameters given.
			MethodInfo foundMethod = null;
			foreach (MethodInfo currentMethod in agent.GetType().FindMembers(MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic, null, null))
			{
				if (currentMethod.Name != this.MethodName)
					continue;

				var parameters = currentMethod.GetParameters();
				// A method is skipped unless its parameter count equals the number of supplied
				// arguments.
				if (parameters.Length != this.MethodArguments.Length)
					continue;

				bool ok = true;
				for (int i = 0; i < parameters.Length; i++)
				{
					// A null argument matches any parameter. A non-null argument passes when the
					// parameter is an enum and the argument's type is assignable from Int32, or
					// when the parameter type accepts the argument's type. For example, a boxed 3
					// for an enum parameter passes, and a string for an int parameter fails.
					if (this.MethodArguments[i] != null)
						if (!parameters[i].ParameterType.IsEnum || !this.MethodArguments[i].GetType().IsAssignableFrom(typeof(Int32)))
							if (!parameters[i].ParameterType.IsAssignableFrom(this.MethodArguments[i].GetType()))
							{
								ok = false;
								break;
							}
				}
				if (ok)
				{
					foundMethod = currentMethod;
					break;
				}
			}
			if (foundMethod == null)
				throw new ArgumentOutOfRangeException(string.Format("Method '{0}' not found on '{1}'.", MethodName, agent.GetType().FullName));

			//check for output parameters since they are not supported yet
			foreach (ParameterInfo pInfo in foundMethod.GetParameters())
				if (pInfo.IsOut)
					throw new InvalidOperationException(string.Format("Parameter '{0}' on method '{1}' is an ouput parameter. Output parameters are not supported at this time; use either an Exception or a multi-dimensioned return value", pInfo.Name, MethodName));

			try
			{
				return foundMethod.Invoke(agent, this.MethodArguments);
			}
			catch (TargetInvocationException ex)
			{
				// Reflection wraps exceptions from the called method in TargetInvocationException,
				// so the inner exception is thrown instead and callers see the method's own
				// exception type.
				if (ex.InnerException != null)
					throw ex.InnerException;
				else
					throw ex;
			}
		}
	}
}
