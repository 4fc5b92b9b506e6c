/*
 * Parser for the VERSION table in the version database; Parse looks a row up by BUNDLE_NAME and
 * ParseByPK by ID, and only the four listed columns are updated.
 */
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// release用バージョン情報テーブルパーサー
	/// </summary>
	public sealed class SADataParser_VersionInfo : SADataParserBase<SADataParser_VersionInfo, SAParsedInfo_VersionInfo>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.VERSION; } }
		public override string TableName{ get { return "VERSION"; } }
		public override string[] Columns{ get{ return new string[]{"BUNDLE_NAME", "SUBFOLDER", "VERSION", "DISUSE"}; }}
		public override string PKColumn { get { return "ID"; }}
		public override string KeyColumn { get { return "BUNDLE_NAME"; }}
	}
}
