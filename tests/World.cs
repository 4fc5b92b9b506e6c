using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using WeldaNex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh world for each test: an empty scene, new temporary folders, static state cleared.</summary>
static class World
{
	/// <summary>One folder a run: SADataManager fixes its databases' folders when first used.</summary>
	public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Environment.ProcessId.ToString());

	/// <summary>What the game printed since the last reset.</summary>
	public static StringWriter Log = new StringWriter();

	public static void Reset(bool keepFiles = false)
	{
		Log = new StringWriter();
		Console.SetOut(Log);
		Engine.Reset();
		Resources.Clear();
		Application.persistentDataPath = Path.Combine(Folder, "persistent");
		Application.temporaryCachePath = Path.Combine(Folder, "cache");
		var databases = (System.Collections.IDictionary)typeof(SADataManager).GetField("_dbInfoTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		foreach (SADataManager.DBInfo info in databases.Values) info.Close();
		if (Directory.Exists(Folder) && !keepFiles) Directory.Delete(Folder, true);
		Directory.CreateDirectory(Application.persistentDataPath);
		Directory.CreateDirectory(Application.temporaryCachePath);
		SetStatic(typeof(PlayerPrefs), "_loadedFrom", null);
		Application.isPlaying = true;
		Time.deltaTime = Host.FrameTime;
		Host.RealTime = false;
		AudioListener.volume = 1f;
		Social.Active = null;
		MobileNativeRateUs.Answer(MNDialogResult.CLOSED);
		SetStatic(typeof(SASystemManager), "_isInit", false);
		SetStatic(typeof(SACustomBehaviour), "isApplicationQuitting", false);
		SAWWWManager.downloadErrorCallBack = null;
		SAWWWManager.formErrorCallBack = null;
	}

	/// <summary>Boots the example's scene and runs until the boot screen's page is shown.</summary>
	public static void Boot(string screen = "RES_ID_UISCREENTOP", bool keepFiles = false)
	{
		Reset(keepFiles);
		Host.Setup(screen, 1);
		Host.Wait(3);
	}

	/// <summary>Runs frames until the condition holds, at most that many seconds of game time; in real time for downloads.</summary>
	public static void RunUntil(Func<bool> condition, float seconds, bool realTime = false)
	{
		Host.RealTime = realTime;
		for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frames(1);
		Host.RealTime = false;
		Assert.True(condition());
	}

	public static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}
}
