using System;
using System.Diagnostics;
using System.IO;

namespace GameCore.Tests
{
	/// <summary>
	/// Runs the start program (host/) as the README's start command does: a process of its own, fed commands
	/// on standard input, its save files and PlayerPrefs in a folder of the test's own. Each run is a fresh program.
	/// </summary>
	public sealed class GameProcess : IDisposable
	{
		public readonly string dataPath = Path.Combine(Path.GetTempPath(), "gamecore-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Starts the program, types the commands and returns what it printed when it ended.
		/// </summary>
		public string Run(params string[] commands)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.Environment["GAME_DATA_PATH"] = dataPath;
			using (Process process = Process.Start(info))
			{
				process.ErrorDataReceived += (sender, e) => { };
				process.BeginErrorReadLine();
				foreach (string command in commands)
					process.StandardInput.WriteLine(command);
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public void Dispose()
		{
			if (Directory.Exists(dataPath))
				Directory.Delete(dataPath, true);
		}
	}
}
