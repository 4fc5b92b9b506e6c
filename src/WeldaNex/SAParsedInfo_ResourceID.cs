/*
 * Holds one RESOURCE_ID_MST row as five strings that Convert fills and Revert writes back; ID is
 * read into _pkValue but not written back.
 */
using System.Collections.Generic;

namespace WeldaNex
{
	/// <summary>
	/// release用リソースID情報パーサー実装用クラス
	/// </summary>
	public sealed class SAParsedInfo_ResourceID : SAParsedInfoBase 
	{
		public string _resourceId;
		public string _resourceName;
		public string _atlas;
		public string _bundleName;
		public string _path;

		public override void Convert(Dictionary<string, string> dbDic)
		{
			_pkValue = dbDic[SADataParser_ResourceID.Instance.PKColumn];
			_keyValue = dbDic[SADataParser_ResourceID.Instance.KeyColumn];
			
			// Each lookup throws KeyNotFoundException if the row lacks that column.
			_resourceId = dbDic["RESOURCE_ID"];
			_resourceName = dbDic["RESOURCE_NAME"];
			_atlas = dbDic["ATLAS"];
			_bundleName = dbDic["BUNDLE_NAME"];
			_path = dbDic["PATH"];
		}
		
		public override Dictionary<string, string> Revert()
		{
			Dictionary<string, string> container = new Dictionary<string, string>();
			
			container.Add("RESOURCE_ID", _resourceId);
			container.Add("RESOURCE_NAME", _resourceName);
			container.Add("ATLAS", _atlas);
			container.Add("BUNDLE_NAME", _bundleName);
			container.Add("PATH", _path);
			
			return container;
		}

		public override void UpdateDB()
		{
			// _keyValue keeps the RESOURCE_ID that Convert read. If _resourceId is changed
			// afterwards, UpdateDB finds the row by the old id and stores the new one.
			SADataParser_ResourceID.Instance.UpdateRow(_keyValue, Revert());
		}
	}
}
