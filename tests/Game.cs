// Test helper: starts the host in-process as the README's start command does, feeds it input lines
// and keeps what it prints. The engine's state is static, so tests run one at a time.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
	readonly StringWriter pOutput = new StringWriter();
	readonly TextWriter pConsole = Console.Out;

	/// <summary>Starts the game; aKeepPrefs keeps what an earlier run saved.</summary>
	public Game(bool aKeepPrefs = false)
	{
		if (!aKeepPrefs) File.Delete(PlayerPrefs.FILE);
		Console.SetOut(pOutput);
		ResetGameState();
		HostGame.Start();
	}

	/// <summary>
	/// The game's own static state starts as a new process would have it: every static field is
	/// cleared and its type's initializer runs again (called directly, since the runtime runs one
	/// only once).
	/// </summary>
	static unsafe void ResetGameState()
	{
		foreach (Type tType in typeof(GameData).Assembly.GetTypes())
		{
			if (tType.IsGenericTypeDefinition) continue;
			RuntimeHelpers.RunClassConstructor(tType.TypeHandle);
			foreach (FieldInfo tField in tType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (tField.IsLiteral || tField.IsInitOnly) continue;
				tField.SetValue(null, tField.FieldType.IsValueType ? Activator.CreateInstance(tField.FieldType) : null);
			}
			if (tType.TypeInitializer != null) ((delegate*<void>)tType.TypeInitializer.MethodHandle.GetFunctionPointer())();
		}
	}

	public string Output { get { return pOutput.ToString(); } }

	/// <summary>Runs input lines; returns what they printed.</summary>
	public string Run(params string[] aLines)
	{
		int tStart = pOutput.GetStringBuilder().Length;
		foreach (string tLine in aLines) HostGame.Run(tLine);
		return pOutput.ToString().Substring(tStart);
	}

	public string Screen() { return Run("screen"); }

	/// <summary>From start-up to the menu with its buttons shown.</summary>
	public void ToMenu() { Run("wait 8"); }

	/// <summary>From the menu into a started game, intro skipped, interface up.</summary>
	public void ToGame()
	{
		Run("wait 8", "click MenuPlayButton", "wait 1.5", "key Space", "wait 4");
	}

	/// <summary>Spawns an enemy set at a spawn point, as a wave does, without introductions.</summary>
	public EnemyBaseScript Spawn(string aSet, string aSpawner = "B")
	{
		Scripts.cameraScript.enemyIntroduction.Clear();
		int tBefore = GameData.enemyList.Count;
		UnityEngine.GameObject.Find("SpawnPoint" + aSpawner).GetComponent<SpawnerScript>().SpawnSet(aSet);
		for (int i = 0; i < 300 && GameData.enemyList.Count <= tBefore; i++) HostGame.Frames(1);
		return GameData.enemyList[tBefore];
	}

	/// <summary>Runs frames until the player is idle again, at most aSeconds.</summary>
	public void UntilPlayerIdle(float aSeconds = 15)
	{
		for (int i = 0; i < aSeconds * 60 && Scripts.playerScript.state != PlayerScript.State.IDLE; i++) HostGame.Frames(1);
	}

	/// <summary>Runs frames until aDone holds, at most aRealSeconds of real time (for what runs outside the game, like HTTP).</summary>
	public void WaitFor(Func<bool> aDone, float aRealSeconds = 15)
	{
		DateTime tEnd = DateTime.Now.AddSeconds(aRealSeconds);
		while (!aDone() && DateTime.Now < tEnd)
		{
			HostGame.Frames(1);
			System.Threading.Thread.Sleep(5);
		}
	}

	public void Dispose()
	{
		HostGame.End();
		Console.SetOut(pConsole);
		Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
	}
}
