using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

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

	/// <summary>
	/// The typed commands the tests share, and the program's output split by show.
	/// </summary>
	static class Commands
	{
		/// <summary>
		/// The skill window's upgrade of the selected skill.
		/// </summary>
		public static readonly string[] upgradeSkill = { "click Skills/btnSkillUpgrade", "click SkillWindow/btnUpgrade", "wait 1" };

		/// <summary>
		/// Selects a skill in a character's tree and upgrades it.
		/// </summary>
		public static IEnumerable<string> Learn(int character, int skill)
		{
			return new[] { "click Skills/Tree/" + character + "/Skill" + skill + "/SkillFramePrefab/Ico" }.Concat(upgradeSkill);
		}

		/// <summary>
		/// count times: wait seconds, then show.
		/// </summary>
		public static string[] Every(float seconds, int count)
		{
			List<string> commands = new List<string>();
			for (int i = 0; i < count; i++)
				commands.AddRange(new[] { "wait " + Number(seconds), "show" });
			return commands.ToArray();
		}

		public static string Number(float value)
		{
			return value.ToString("0.###", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// What each show printed, in order (each begins with its panel lines); what came before the first is left out.
		/// </summary>
		public static string[] Shows(string output)
		{
			return Regex.Split(output, @"(?<=^|\n)(?=panel )(?<!panel [^\n]*\n)").Skip(1).ToArray();
		}
	}
}
