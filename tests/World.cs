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
	public static string Folder;

	public static void Reset()
	{
		Engine.Reset();
		Resources.Clear();
		Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = Path.Combine(Folder, "persistent");
		Application.temporaryCachePath = Path.Combine(Folder, "cache");
		Application.isPlaying = true;
		Time.deltaTime = Host.FrameTime;
		AudioListener.volume = 1f;
		Social.Active = null;
		MobileNativeRateUs.Answer(MNDialogResult.CLOSED);
		SetStatic(typeof(SASystemManager), "_isInit", false);
		SetStatic(typeof(SACustomBehaviour), "isApplicationQuitting", false);
		SAWWWManager.downloadErrorCallBack = null;
		SAWWWManager.formErrorCallBack = null;
	}

	/// <summary>Boots the example's scene and runs until the boot screen's page is shown.</summary>
	public static void Boot(string screen = "RES_ID_UISCREENTOP")
	{
		Reset();
		Host.Setup(screen, 1);
		Host.Wait(3);
	}

	public static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}
}
