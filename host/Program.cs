using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// The start: builds the main scene, then answers commands read from standard input, one a line.
	/// The game's own log goes to standard error, the answers to standard output.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextWriter answers = Console.Out;
			Console.SetOut(Console.Error);
			HostSession session = new HostSession();
			session.Start();
			string line;
			while (!session.finished && (line = Console.ReadLine()) != null)
			{
				answers.Write(session.Run(line));
				answers.Flush();
			}
			return 0;
		}
	}
}
