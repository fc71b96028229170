using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Privobex.BuildMaster.Agents
{
	public static class AgentUpdater
	{
		public static void UpdateCore(IUpdateableAgent agent, TextWriter log, bool lockAgent)
		{
			TextWriter writer = log ?? TextWriter.Null;

			var agentInfo = agent.GetAgentInfo();

			AgentInfo2 agentInfo2 = (agentInfo as AgentInfo2) ?? new AgentInfo2(agentInfo);

			//find agent zip
			string agentsZipPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath ?? string.Empty);
			agentsZipPath = Path.Combine(agentsZipPath, "Agents.zip");

			//pack zip into bytearray array
			var fileNames = new List<string>();
			var fileBytes = new List<byte[]>();

			using (var s = new ZipInputStream(File.OpenRead(agentsZipPath)))
			{
				ZipEntry next = s.GetNextEntry();

				while (next != null)
				{
					if (next.IsDirectory || (next.Name.IndexOf('/') > 0 && !next.Name.StartsWith(agentInfo2.Platform)))
					{
						next = s.GetNextEntry();
						continue;
					}
					fileNames.Add(Path.GetFileName(next.Name));
					byte[] fileBuffer = new byte[next.Size];
					StreamUtils.ReadFully(s, fileBuffer);
					fileBytes.Add(fileBuffer);
					writer.WriteLine("Adding {0} ({1} bytes).", Path.GetFileName(next.Name), fileBuffer.Length);
					next = s.GetNextEntry();
				}
			}
			if (lockAgent)
			{
				writer.WriteLine("Locking agent...");
				agent.LockForUpdate();
				writer.WriteLine("Agent locked");
			}
			writer.WriteLine("Uploading assemblies...");
			try
			{
				agent.UpdateCore(fileNames.ToArray(), fileBytes.ToArray());
			}
			catch
			{
				//it's very possible that this operation will fail to completely, since the agents have to restart themselves
			}
			writer.WriteLine("Assemblies uploaded.");
			writer.WriteLine("Restarting agent...");
			try
			{
				WaitForAgent(agent, 300);
			}
			catch (TimeoutException)
			{
				writer.WriteLine("Error: Agent did not restart after 5 minutes - it may need to be manually updated or restarted.");
				return;
			}

			writer.WriteLine("Agent restarted.");

			if (lockAgent)
			{
				writer.WriteLine("Unlocking agent...");
				agent.Unlock();
				writer.WriteLine("Agent unlocked.");
			}
			writer.WriteLine("Update complete.");
		}
		public static void RestartAgent(IUpdateableAgent agent, int timeout)
		{
			//i know that a T/O exception can get thrown here, but we really want
			//the process to just continue attempting; we don't actually care about
			//the error that caused T/O, that's the reason W/A was originally made
			try
			{
				agent.Restart();
			}
			catch
			{
			}
			WaitForAgent(agent, timeout);
		}
		private static void WaitForAgent(IUpdateableAgent agent, int timeout)
		{
			//give the pretend system some time to restart
			Thread.Sleep(4000);
			bool connected = false;
			//timeout is in seconds; i started after 4s
			int totalSeconds = 4;
			while (!connected)
			{
				if (totalSeconds >= timeout)
					throw new TimeoutException();
				Thread.Sleep(1000);
				try
				{
					agent.GetAgentInfo();
					connected = true;
				}
				catch
				{
				}
				totalSeconds++;
			}
		}
	}
}
