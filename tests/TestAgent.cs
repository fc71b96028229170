/*
 * Shared setup for the tests, which run one at a time because they share the agent folder and
 * static settings. CreateHost deletes and recreates the agent folder under the working directory
 * and copies the test extension into the extension folder. Method builds a method call on a
 * Greeter rebuilt from GreeterXml.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Example;
using Privobex.BuildMaster.Agents.Commands;
using Privobex.BuildMaster.Extensibility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	internal static class TestAgent
	{
		public const string GreeterXml = "<Object Type=\"Extension.Greeter\"><Greeting>Hello</Greeting></Object>";

		/// <summary>
		/// As a module initializer this runs before any test and sets APP_CONFIG_FILE to the test
		/// assembly's .config file.
		/// </summary>
		[ModuleInitializer]
		internal static void UseTestConfig()
		{
			AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", typeof(TestAgent).Assembly.Location + ".config");
		}

		public static ExampleHost CreateHost()
		{
			if (Directory.Exists("agent"))
				Directory.Delete("agent", true);
			ExampleHost host = new ExampleHost(Path.GetFullPath("agent"));
			// Relies on the extension folder that the new host has just set on ExtensionsManager,
			// so this copy must follow the constructor.
			File.Copy(Path.Combine(AppContext.BaseDirectory, "ext", "Extension.dll"), Path.Combine(ExtensionsManager.ExtensionsPath, "Extension.dll"));
			return host;
		}

		public static ExecuteMethodOnPersistedObject Method(string name, params object[] args)
		{
			return new ExecuteMethodOnPersistedObject { PersistedObjectXml = GreeterXml, MethodName = name, MethodArguments = args };
		}
	}
}
