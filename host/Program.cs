// The host example: does the engine's part for the game. It builds the scenes, runs frames of
// 1/60 s and passes input lines from standard input (or from the file given as the first argument).
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static void Main(string[] aArgs)
		{
			TextReader tInput = aArgs.Length > 0 ? File.OpenText(aArgs[0]) : Console.In;
			HostGame.Start();
			string tLine;
			while (!UnityEngine.Engine.quitRequested && (tLine = tInput.ReadLine()) != null)
			{
				HostGame.Run(tLine);
			}
			HostGame.End();
		}
	}
}
