/*
 * Keeps the SQLite database files the app reads and writes, and wraps the SQL it runs on them.
 * Each DB_KIND maps to a DBInfo that knows its file name and folder. The user database lives in
 * the persistent data folder. The others live in the temporary cache folder, with a version number
 * from the user database appended to their names. Open closes every handle, then opens each file
 * in turn as a coroutine, copying a bundled file out of streaming assets when no local file
 * exists. The exec* helpers then build query text and run it against the handle for the given
 * kind, and DownloadAndSaveDB replaces a file with a server copy at its unversioned path.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// データマネージャー.
	/// 永続的に持つ必要があるデータや、アプリケーションに関わるデータを保持する.
	/// </summary>
	public class SADataManager : SAManagerBase<SADataManager>
	{
		public enum CHECK_UPDATE_RESULT {
			EMPTY,
			RETRY,
			APP_VERSION_UP,
			DB_VERSION_UP,
			UPDATED,
		}

		/// <summary>
		/// DBの種類
		/// </summary>
		public enum DB_KIND
		{
			/// <summary> 各ゲームで必要なマスターデータ用DB</summary>
			MASTER,
			/// <summary> ユーザーデータ用DB</summary>
			USER,
			/// <summary> 言語情報DB</summary>
			LANGUAGE,
			/// <summary> リソース識別用DB</summary>
			RESOURCE_ID,
			/// <summary>バージョン情報DB</summary>
			VERSION,
		}

		/// <summary>
		/// DBデータの格納場所
		/// </summary>
		public enum DB_TYPE
		{
			/// <summary>記録が残され、消えることの無いデータを扱うデータベース</summary>
			USERDATA,

			/// <summary>記録がクリアされる可能性がある、一時的なデータを扱うデータベース</summary>
			DEFAULT,
		}

		/// <summary>
		/// Holds one database's name, its folder and its open handle; the folder is fixed at
		/// construction from the type, persistent data for USERDATA and temporary cache for
		/// DEFAULT.
		/// </summary>
		public class DBInfo
		{
			public DBInfo(string dbName, DB_TYPE type)
			{
				_type = type;
				_baseName = dbName;
				_basePath = (_type == DB_TYPE.USERDATA)? DBUserBasePath : DBDefaultBasePath;
			}

			/// <summary>
			/// Shared by every DBInfo as the version suffix for DEFAULT files. It starts at 1 and
			/// is replaced by the DB_VERSION stored in the user database when that database opens,
			/// so it affects only DEFAULT files opened after the user one; the table below lists
			/// USER first.
			/// </summary>
			public static int _DBVer = 1;

			string _basePath = string.Empty;
			string _baseName = string.Empty;
			DB_TYPE _type = DB_TYPE.USERDATA;
			SQLiteDB _db;

			public DB_TYPE type { get{ return _type;} }

			/// <summary>
			/// USERDATA files never carry a suffix, and DEFAULT files carry _DBVer unless it is 0.
			/// For example, with _DBVer 3 the master file opens as the cache folder plus
			/// "/applidata3", and with 0 as "/applidata".
			/// </summary>
			private string version { get{ return _type == DB_TYPE.USERDATA ? string.Empty : _DBVer == 0 ? string.Empty : _DBVer.ToString();} }

			public string baseFileName { get{ return _baseName; } }
			/// <summary>
			/// The unversioned path, used as the fallback in Open and as the download target
			/// through GetDBFilePath.
			/// </summary>
			public string planePathName { get{ return _basePath + "/" + _baseName; } }
			private string versionPathName { get{ return _basePath + "/" + _baseName + version; } }
			public SQLiteDB db{ get{ return _db; } }

			/// <summary>
			/// Runs as a coroutine that waits only when a bundled file has to be read through WWW;
			/// _db is left null if no file can be found.
			/// </summary>
			public IEnumerator Open()
			{
				bool isError = false;
				string openPath = versionPathName;
				Debug.Log("DBオープンパス:" + openPath);

				// If the versioned file is missing, the unversioned name is opened. The bundled copy
				// is written there only when that file is missing too, so a downloaded one is kept.
				if(!File.Exists(openPath))
				{
					// The bundled source always has the plain name, without the version suffix.
					string dbpath = Application.streamingAssetsPath + "/" + _baseName;
					Debug.Log("DB複製元パス:" + dbpath);
					openPath = planePathName;
				
					if(!File.Exists(openPath) && Application.platform != RuntimePlatform.Android)
					{
						File.Copy(dbpath, openPath, true);
					}
					else if(!File.Exists(openPath))
					{
						WWW www = new WWW(dbpath);
						yield return www; 
						// If the read or the write fails, the error is logged and the method
						// carries on to the open step below.
						if(www.bytes != null)
						{
			                try {
					            using (FileStream fs = new FileStream(openPath, FileMode.Create, FileAccess.Write))
					            {
					                fs.Write(www.bytes, 0, www.bytes.Length);
					            }
			                }
			                catch (System.Exception e) {
			                    isError = true;
							    Debug.Log("DB複製エラー exception error:" + e.ToString());
			                }
						}
						else
						{
							isError = true;
						    Debug.Log("DB複製エラー www.error:" + www.error);
						}
					}
				}

				SQLiteDB db = new SQLiteDB();
				// The file is opened only when Connection() returns null for the new object.
				if(db.Connection() == null)
				{
					if(!File.Exists(openPath))
					{
						Debug.Log("DB not found:" + openPath);
					}
					else
					{
						Debug.Log("open DB:" + openPath);
						db.Open(openPath);
						// This is the only place _db is set, so it stays null for a kind whose
						// file is missing.
						_db = db;

						if(_type == DB_TYPE.USERDATA)
						{
							// Reads DB_VERSION from the row with ID 1 of USER_INFO_TBL; ParseFirst
							// returns null when that row is absent, so this line needs that row to
							// exist.
							_DBVer = SADataParser_CommonUserInfo.Instance.ParseFirst()._db_version;
							Debug.Log("update DBVer: " + _DBVer);
						}
					}
				}

				yield return 0;
			}

			/// <summary>
			/// Nulling _db makes a second Close, or a Close on a database that was never opened, do
			/// nothing.
			/// </summary>
			public void Close()
			{
				if(_db != null)
				{
					_db.Close();
					_db = null;
				}
			}
		}

        /// <summary>
        /// DBファイルの種類とそのデータ
        /// </summary>
        private static Dictionary<DB_KIND, DBInfo> _dbInfoTable = new Dictionary<DB_KIND, DBInfo>(){
			{ DB_KIND.USER,			new DBInfo("userdata", DB_TYPE.USERDATA) },
			{ DB_KIND.MASTER,		new DBInfo("applidata", DB_TYPE.DEFAULT) },
			{ DB_KIND.LANGUAGE,		new DBInfo("language", DB_TYPE.DEFAULT) },
			{ DB_KIND.RESOURCE_ID,	new DBInfo("resource_id",  DB_TYPE.DEFAULT) },
			{ DB_KIND.VERSION,		new DBInfo("version",  DB_TYPE.DEFAULT) },
		};

		/// <summary>
		/// 各ManagerのInstance生成
		/// </summary>
		[WeldaNexEditorSetup("各Managerの作成")]
		static void Setup()
		{
			SADataManager.CreateInstance();
		}

		/// <summary>ユーザーセーブデータのDBが入っているPath</summary>
		static string DBUserBasePath { get { return Application.persistentDataPath; } }

		/// <summary>デフォのDBが入っているPath</summary>
		static string DBDefaultBasePath { get { return Application.temporaryCachePath; } }

		/// <summary>
		/// WWW通信でDLする場合のDBのファイルネーム抜き出し
		/// </summary>
		/// <returns>DBのファイルネーム</returns>
		/// <param name="kind">DBファイルの種類</param>
		public static string GetDBFileName(DB_KIND kind)
		{
			// Returns just the base name, for example "language" for LANGUAGE, with no folder and
			// no version suffix; every DB_KIND has an entry in the table.
			return _dbInfoTable[kind].baseFileName;
		}

		/// <summary>
		/// 指定されたDBまでのパスを取得.
		/// </summary>
		/// <returns>DBのファイルネームのパス</returns>
		/// <param name="kind">DBファイルの種類</param>
		public static string GetDBFilePath(DB_KIND kind)
		{
			// The folder, then "/" and the base name, without the version suffix that Open may
			// prefer.
			return _dbInfoTable[kind].planePathName;
		}

		/// <summary>
		/// 指定されたDBをDLするためのURLを取得.
		/// </summary>
		/// <returns>DBをDLするためのURL</returns>
		/// <param name="kind">DBファイルの種類</param>
		public static string GetDBFileURL(DB_KIND kind)
		{
			// The file name is appended directly, so the base URL must already end with its
			// separator.
			return SAGameSettings.Instance.GetCurrentDBURL() + GetDBFileName(kind);
		}

		/// <summary>
        /// DBが起動済みかどうか
        /// </summary>
		private bool _isInit = false;
		/// <summary>
		/// Reads the flag through Instance, so the manager instance must exist.
		/// </summary>
		public static bool IsInit { get { return SADataManager.Instance._isInit; } }

		/// <summary>DBにアクセスできるようにする</summary>
		public static IEnumerator Open()
		{
			// Closing first makes a repeated Open replace the handles instead of leaving the old
			// ones open.
			CloseDB();
			foreach(var info in _dbInfoTable.Values)
			{
				// Each database is opened in turn, and the next one starts only after the previous
				// coroutine finishes.
				yield return SADataManager.Instance.StartCoroutine(info.Open());
			}
			// The flag is set once the loop ends, whether or not each file was found.
			SADataManager.Instance._isInit = true;
				yield return 0;
		}

		/// <summary>DBへのアクセスを閉じる</summary>
		public static void CloseDB()
		{
			foreach(var info in _dbInfoTable.Values)
			{
				info.Close();
			}
			SADataManager.Instance._isInit = false;
		}

        public delegate void updateCheckResultCB(CHECK_UPDATE_RESULT result);
		public static IEnumerator CheckUpdate(updateCheckResultCB callbackFunc)
		{
			yield return 0;
		}

		/// <summary>
		/// 指定されたDBファイルをDLしてローカルに保存する
		/// </summary>
		/// <param name="dbkind">DLするファイルの種類</param>
		public static IEnumerator DownloadAndSaveDB(DB_KIND dbkind)
		{
			// The file is requested from the server's URL and saved over the local path.
			WWW www = SAWWWManager.Download(GetDBFileURL(dbkind), null);
			yield return www;

			// On failure the existing local file is left as it was.
			if(string.IsNullOrEmpty(www.error))
			{
				// The file is written to the unversioned path, which Open uses only when no
				// versioned file exists for that kind.
				File.WriteAllBytes(GetDBFilePath(dbkind), www.bytes);
				Debug.Log("save : " + dbkind.ToString() + " , " + GetDBFilePath(dbkind));
			}
			else
			{
				Debug.Log("Download Faild DB." + dbkind + " error :" + www.error);
			}
		}

		#region --- SQLiteQueryラップ
		/// <summary>
		/// Always runs on the user database. Each column string carries its own type: table "T"
		/// with {"ID INTEGER","NAME TEXT"} gives "CREATE TABLE IF NOT EXISTS T (ID INTEGER,NAME
		/// TEXT);".
		/// </summary>
		public static void execCreateTableSQL(string table, string[] column)
		{
			string query = string.Empty;
			string columns = string.Join(",", column);
			query = "CREATE TABLE IF NOT EXISTS " + table;
			query += " (" + columns + ");";

			var sql = new SQLiteQuery(_dbInfoTable[DB_KIND.USER].db, query);
			sql.Step();
			sql.Release();
		}

		public static void execInsertSQL(string table, string[] column, string[] value, bool replace = false, DB_KIND kind = DB_KIND.USER)
		{
			string query = string.Empty;
			string columns = string.Join(",", column);
			int pcnt = value.Length;
			string pString = string.Empty;
			// Builds one placeholder per value, with no comma after the last: 3 values give
			// "?,?,?". Values are bound in array order, so they must line up with column.
			for(int j = 1; j <= pcnt; j++)
			{
				pString += "?";
				if(j <= pcnt - 1){ pString += ","; }
			}

			query = "INSERT INTO " + table;
			// With replace, SQLite's REPLACE INTO deletes a row that clashes on a unique key
			// before inserting.
			if(replace){ query = "REPLACE INTO " + table; }
			query += " (" + columns + ") ";
			query += "VALUES (" + pString + ");";

			SQLiteQuery sql = new SQLiteQuery(_dbInfoTable[kind].db, query);
			foreach(var v in value)
			{
				sql.Bind(v);
			}
			sql.Step();
			sql.Release();
		}

		public static void execDeleteSQL(DB_KIND kind, string table)
		{
			// There is no WHERE clause, so every row of the table is removed while the table
			// itself stays.
			var sql = new SQLiteQuery(_dbInfoTable[kind].db, "DELETE FROM " + table);
			sql.Step();
			sql.Release();
		}

		public static void execDropTableSQL(string table)
		{
			// Always runs on the user database; IF EXISTS keeps a missing table from being an
			// error.
			string query = "DROP TABLE IF EXISTS " + table + ";";

			var sql = new SQLiteQuery(_dbInfoTable[DB_KIND.USER].db, query);
			sql.Step();
			sql.Release();
		}

		/// <summary>
		/// Values are bound in placeholder order: first one per column, then one for each ? in the
		/// where terms.
		/// </summary>
		public static void execUpdateSQLWithPreparedStatement(string table, string[] column, string[] value, string[] where, DB_KIND kind = DB_KIND.USER)
		{
			string queryWhere = string.Join(" AND ", where);
			// {"A","B"} gives "A=?, B=" and the next line completes it to "A=?, B=? "; the where
			// terms {"ID = ?","KIND = ?"} join to "ID = ? AND KIND = ?".
			string queryColumns = string.Join("=?, ", column);
			queryColumns += "=? "; // 最後の文字を追加

			execUpdateSQLWithPreparedStatement(table, queryColumns, value, queryWhere, kind);
		}

		public static void execUpdateSQLWithPreparedStatement(string table, string queryColums, string[] value, string updateStatement, DB_KIND kind = DB_KIND.USER)
		{
			string query = string.Empty;

			query = "UPDATE " + table;
			query += " SET " + queryColums;
			// updateStatement is inserted unchanged, so any ? in it takes the values that come
			// after those of the SET part.
			query += " WHERE " + updateStatement + ";";

			var sql = new SQLiteQuery(_dbInfoTable[kind].db, query);
			foreach(var v in value)
			{
				sql.Bind(v);
			}
			sql.Step();
			sql.Release();
		}

		public static void execUpdateSQL(string table, string[] column, string[] where, DB_KIND kind = DB_KIND.USER)
		{
			string queryWhere = string.Join(" AND ", where);
			// This overload binds nothing, so each column term carries its value: {"A=1","B=2"}
			// gives "A=1, B=2 ".
			string queryColumns = string.Join(", ", column);
			queryColumns += " "; // 最後の文字を追加

			execUpdateSQL(table, queryColumns, queryWhere, kind);
		}

		/// <summary>
		/// Nothing is bound, so every value must already be written into queryColums and
		/// updateStatement.
		/// </summary>
		public static void execUpdateSQL(string table, string queryColums, string updateStatement, DB_KIND kind = DB_KIND.USER)
		{
			string query = string.Empty;

			query = "UPDATE " + table;
			query += " SET " + queryColums;
			query += " WHERE " + updateStatement + ";";

			var sql = new SQLiteQuery(_dbInfoTable[kind].db, query);
			sql.Step();
			sql.Release();
		}

		/// <summary>
		/// Returns rows keyed by their 0-based order of arrival, and an empty dictionary when the
		/// query gives no rows. Any values passed are bound in order to the query's placeholders.
		/// </summary>
		public static Dictionary<int, Dictionary<string, string>> execSelectSQL(DB_KIND kind, string query, string[] value = null)
		{
			SQLiteQuery qr = new SQLiteQuery(_dbInfoTable[kind].db, query);
			Dictionary<int, Dictionary<string, string>> parsedDic = new Dictionary<int, Dictionary<string, string>>();

			if(value != null)
			{
				foreach(var v in value)
				{
					qr.Bind(v);
				}
			}

			int i = 0;
			while(qr.Step() == true)
			{
				int type;
				// Every row holds every column name, so callers can index a row by any selected
				// column.
				string[] names = qr.Names;
				Dictionary<string, string> row = new Dictionary<string, string>();
				foreach(var name in names)
				{
					// A BLOB or NULL column reads as empty.
					string parse = string.Empty;
					type = qr.GetFieldType(name);
					switch(type)
					{
					case SQLiteQuery.SQLITE_INTEGER:
						// Integers and doubles become text through ToString(), and for doubles
						// that follows the current culture's decimal separator.
						parse = qr.GetInteger(name).ToString();
						break;
					case SQLiteQuery.SQLITE_FLOAT:
						parse = qr.GetDouble(name).ToString();
						break;
					case SQLiteQuery.SQLITE_TEXT:
						parse = qr.GetString(name);
						break;
					case SQLiteQuery.SQLITE_BLOB:
						break;
					case SQLiteQuery.SQLITE_NULL:
						break;
					default:
						break;
					}

					// Add throws if a result has two columns with the same name.
					row.Add(name , parse);
				}
				parsedDic.Add(i , row);
				i += 1;
			}

			qr.Release();

			return parsedDic;
		}

		#endregion

		#region --- SQLの式を計算で紐解く
		/// <summary>
		/// "D" gives plain digits with a leading minus when negative: 42 gives {"42"} and -7 gives
		/// {"-7"}, ready to pass as bind values.
		/// </summary>
		public static string[] IntegerToStringArray(int value)
		{
			return new string[]{value.ToString("D")};
		}

		private Dictionary<string, int> ChangeDictionaryValueStringToInteger(Dictionary<string, string> targetDictionary)
		{
			Dictionary<string, int> retDic = new Dictionary<string, int>();
			foreach(var key in targetDictionary.Keys)
			{
				retDic.Add(key, int.Parse(targetDictionary[key]));
			}
			return retDic;
		}

		#endregion
	}
}
