using UnityEngine;

namespace WeldaNex
{
	/// <summary>エディタのセットアップメニューに出すメソッドの印</summary>
	public class WeldaNexEditorSetupAttribute : PropertyAttribute
	{
		public readonly string menuName;
		public WeldaNexEditorSetupAttribute(string menuName) { this.menuName = menuName; }
	}

	/// <summary>InspectorでResIDを選ぶポップアップ (正規表現で絞り込む)</summary>
	public class PopupResIDAttribute : PropertyAttribute
	{
		public readonly string pattern;
		public PopupResIDAttribute(string pattern) { this.pattern = pattern; }
	}

	/// <summary>InspectorでPageのResIDを選ぶポップアップ</summary>
	public class PopupResIDUIPageAttribute : PropertyAttribute
	{
		public readonly string pattern;
		public PopupResIDUIPageAttribute(string pattern) { this.pattern = pattern; }
	}

	/// <summary>InspectorでScreenのResIDを選ぶポップアップ</summary>
	public class PopupResIDUIScreenAttribute : PropertyAttribute
	{
		public readonly string pattern;
		public PopupResIDUIScreenAttribute(string pattern) { this.pattern = pattern; }
	}

	/// <summary>Inspectorで編集できないように表示する</summary>
	public class DisableAttribute : PropertyAttribute
	{
	}
}
