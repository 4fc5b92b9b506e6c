using System.Collections.Generic;

namespace WeldaNex
{
	public sealed class SAParsedInfo_CommonUserInfo : SAParsedInfoBase 
	{
		public string _user_id;
		public string _passward;
		public string _token;
		public int _app_version;
		public int _db_version;
		public int _bundle_version;
		public string _name;
		public string _detail;
		public int _age;
		public int _birth_year;
		public int _birth_nonth;
		public float _volume_se;
		public float _volume_bgm;
		public float _volume_voice;

		public override void Convert(Dictionary<string, string> dbDic)
		{
			// The user table parser has no Columns, so only the ID fields are read.
			_pkValue = dbDic[SADataParser_CommonUserInfo.Instance.PKColumn];
			_keyValue = dbDic[SADataParser_CommonUserInfo.Instance.KeyColumn];
		}

		public override Dictionary<string, string> Revert()
		{
			// Returns null, so UpdateRow binds only the key. With an empty Columns list the SET
			// clause is just "=? ".
			return null;
		}

		public override void UpdateDB()
		{
			SADataParser_CommonUserInfo.Instance.UpdateRow(_keyValue, Revert());
		}
	}
}
