/*
 * Holds the user info row. Only USER_ID, PASSWARD, TOKEN and DB_VERSION are read by Convert and
 * written back by Revert; the remaining fields are untouched by both.
 */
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
			_pkValue = dbDic[SADataParser_CommonUserInfo.Instance.PKColumn];
			_keyValue = dbDic[SADataParser_CommonUserInfo.Instance.KeyColumn];

			_user_id = dbDic["USER_ID"];
			_passward = dbDic["PASSWARD"];
			_token = dbDic["TOKEN"];
			// int.Parse throws on an empty value, which a NULL DB_VERSION column yields, so the
			// column must hold an integer.
			_db_version = int.Parse(dbDic["DB_VERSION"]);
		}

		public override Dictionary<string, string> Revert()
		{
			Dictionary<string, string> container = new Dictionary<string, string>();

			container.Add("USER_ID", _user_id);
			container.Add("PASSWARD", _passward);
			container.Add("TOKEN", _token);
			container.Add("DB_VERSION", _db_version.ToString());

			return container;
		}

		public override void UpdateDB()
		{
			// Finds the row by the ID read in Convert, so Convert must run first.
			SADataParser_CommonUserInfo.Instance.UpdateRow(_keyValue, Revert());
		}
	}
}
