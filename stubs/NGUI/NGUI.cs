// Replacement for the NGUI toolkit: the widgets, panel, grid, scroll view and EventDelegate that
// the game's scripts call, with nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

/// <summary>An atlas of sprites; a sprite refers to one of its sprites by name.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UISprite : MonoBehaviour
{
	public UIAtlas atlas;
	public string spriteName = string.Empty;
	public Color color = Color.white;

	/// <summary>Puts the widget on whole pixels at its natural scale.</summary>
	public void MakePixelPerfect() { PixelPerfect.Snap(transform); }
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public int width, height;

	/// <summary>Takes the texture's own size, on whole pixels.</summary>
	public void MakePixelPerfect()
	{
		if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
		PixelPerfect.Snap(transform);
	}
}

static class PixelPerfect
{
	internal static void Snap(Transform t)
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), p.z);
		t.localScale = Vector3.one;
	}
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	[SerializeField] float _alpha = 1f;
	public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool _isEnabled = true;
	public bool isEnabled { get { return _isEnabled; } set { _isEnabled = value; } }

	/// <summary>NGUI sends OnClick to the object clicked; an enabled button runs its delegates.</summary>
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>Lays its children out in cells, maxPerLine to a row (0: one row).</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform._children)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			i++;
		}
	}

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}
}

/// <summary>ResetPosition returns the content to where it started.</summary>
public class UIScrollView : MonoBehaviour
{
	Vector3 _start;
	void Awake() { _start = transform.localPosition; }
	public void ResetPosition() { transform.localPosition = _start; }
}

/// <summary>A call to make: a method of a target found by name (private too), or a callback.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback _callback;

	public EventDelegate(Callback call) { _callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	EventDelegate() { }

	public void Execute()
	{
		if (_callback != null) _callback();
		else if (target) Engine.Send(target, methodName);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		if (!list.Contains(d)) list.Add(d);
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToList()) d.Execute();
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (_callback != null || d._callback != null) return _callback == d._callback;
		return target == d.target && methodName == d.methodName;
	}

	public override int GetHashCode() { return methodName == null ? 0 : methodName.GetHashCode(); }
}
