// Stand-in for the native review dialog: Start prints its title, text and buttons and waits for
// the player's answer, which the host passes on through Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobileNativeRateUs
{
	static readonly List<MobileNativeRateUs> _open = new List<MobileNativeRateUs>();

	readonly string _title, _message;
	string _appleId, _androidUrl;
	public string yes, later, no;
	public event Action<MNDialogResult> OnComplete;

	public MobileNativeRateUs(string title, string message) { _title = title; _message = message; }

	public void SetAppleId(string appleId) { _appleId = appleId; }
	public void SetAndroidAppUrl(string url) { _androidUrl = url; }

	public void Start()
	{
		Debug.Log("[review dialog] " + _title + " / " + _message + " [" + yes + "] [" + later + "] [" + no + "] url:" + _androidUrl);
		_open.Add(this);
	}

	/// <summary>The dialogs shown and not yet answered.</summary>
	internal static int OpenCount { get { return _open.Count; } }

	/// <summary>The player's answer closes every open dialog.</summary>
	internal static void Answer(MNDialogResult result)
	{
		List<MobileNativeRateUs> open = new List<MobileNativeRateUs>(_open);
		_open.Clear();
		foreach (MobileNativeRateUs d in open)
		{
			Debug.Log("[review dialog] answered " + result);
			if (d.OnComplete != null) d.OnComplete(result);
		}
	}
}
