/*
 * Holds one VERSION row, turning VERSION into an int and DISUSE into a bool, and back again in
 * Revert.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// release用バージョン情報パーサー実装用クラス
	/// </summary>
	public sealed class SAParsedInfo_VersionInfo : SAParsedInfoBase 
	{
		public string _bundleName;
		public string _subFolder;
		public int _version;
		public bool _disuse;

		public override void Convert(Dictionary<string, string> dbDic)
		{
			_pkValue = dbDic[SADataParser_VersionInfo.Instance.PKColumn];
			_keyValue = dbDic[SADataParser_VersionInfo.Instance.KeyColumn];
			
			_bundleName = dbDic["BUNDLE_NAME"];
			_subFolder = dbDic["SUBFOLDER"];
			// int.Parse throws when VERSION is empty or not an integer.
			_version = int.Parse(dbDic["VERSION"]);
			// Only "1" counts as true; "0", the empty text of a NULL value or any other text reads
			// as false, and Revert writes "1" or "0".
			_disuse = (dbDic["DISUSE"] == "1");
		}
		
		public override Dictionary<string, string> Revert()
		{
			Dictionary<string, string> container = new Dictionary<string, string>();
			
			container.Add("BUNDLE_NAME", _bundleName);
			container.Add("SUBFOLDER", _subFolder);
			container.Add("VERSION", _version.ToString());
			container.Add("DISUSE", _disuse? "1" : "0");
			
			return container;
		}

		public override void UpdateDB()
		{
			SADataParser_VersionInfo.Instance.UpdateRow(_keyValue, Revert());
		}
	}
}
