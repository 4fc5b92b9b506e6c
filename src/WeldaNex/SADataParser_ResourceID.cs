/*
 * Holds the resource-id table parser and two serializable string tables, each indexed either by
 * int or by an enum value. The parser reads RESOURCE_ID_MST in the resource id database, finding
 * rows by RESOURCE_ID through Parse and by ID through ParseByPK.
 */
namespace WeldaNex
{
	[System.Serializable]
	public class SACommonAPITextTable
	{
		public string[] array;

		public SACommonAPITextTable()
		{
			// The array has one slot per enum member, so the enum indexer stays in range only
			// while the members are numbered from 0 upward without gaps.
			array = new string[System.Enum.GetValues(typeof(COMMON_API_KIND)).Length];
		}

		public string this[int i] {
			get{ return array[i];}
			set{ array[i] = value;}
		}
		public string this[COMMON_API_KIND e] {
			get{ return array[(int)e];}
			set{ array[(int)e] = value;}
		}
	}

	[System.Serializable]
	public class SAEnvironmentTextTable
	{
		public string[] array;
		
		public SAEnvironmentTextTable()
		{
			// The same sizing rule as the API table applies here.
			array = new string[System.Enum.GetValues(typeof(ENVIRONMENT_KIND)).Length];
		}
		
		public string this[int i] {
			get{ return array[i];}
			set{ array[i] = value;}
		}
		public string this[ENVIRONMENT_KIND e] {
			get{ return array[(int)e];}
			set{ array[(int)e] = value;}
		}
	}

	/// <summary>
	/// テーブルRESOURCE_ID_MSTパーサー
	/// </summary>
	public sealed class SADataParser_ResourceID : SADataParserBase<SADataParser_ResourceID, SAParsedInfo_ResourceID>
	{
		public override SADataManager.DB_KIND DBFileKind { get { return SADataManager.DB_KIND.RESOURCE_ID; } }
		public override string TableName{ get { return "RESOURCE_ID_MST"; } }
		public override string[] Columns{ get{ return new string[]{"RESOURCE_ID", "RESOURCE_NAME", "ATLAS", "BUNDLE_NAME", "PATH"}; }}
		public override string PKColumn { get { return "ID"; }}
		public override string KeyColumn { get { return "RESOURCE_ID"; }}

	}

	/// <summary>
	/// <para>表示テキストを映すための辞書です。</para>
	/// </summary>
	public class SALanguageManager
	{
		public static string GetText(string keyText)
		{
			return null;
		}
	}

}
