/*
 * Parser for USER_INFO_TBL in the user database. PK and key are both ID, so Parse and ParseByPK
 * look up the same column, and ParseFirst reads the row with ID 1.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// release用ユーザー情報パーサー
	/// </summary>
	public sealed class SADataParser_CommonUserInfo : SADataParserBase<SADataParser_CommonUserInfo, SAParsedInfo_CommonUserInfo>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.USER; } }
		public override string TableName{ get { return "USER_INFO_TBL"; } }
		/// <summary>
		/// The columns that SAParsedInfo_CommonUserInfo reads and writes back.
		/// </summary>
		public override string[] Columns{ get{ return new string[]{"USER_ID", "PASSWARD", "TOKEN", "DB_VERSION"}; }}
		public override string PKColumn { get { return "ID"; }}
		public override string KeyColumn { get { return "ID"; }}
	}
}
