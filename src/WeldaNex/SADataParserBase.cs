/*
 * Gives each table parser a shared way to read and write one table. A concrete subclass names the
 * database kind, the table, its columns, a unique PK column and a lookup key column. The base
 * builds SELECT and UPDATE text from these and runs it through SADataManager's exec helpers. It
 * then turns each result row into a ParsedInfo by calling that object's Convert. Each subclass
 * gets its own lazily created Instance, because the static field is separate for every DataPerser
 * type argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeldaNex
{
	/// <summary>
	/// テーブルパーサー基底抽象クラス
	/// </summary>
	/// <typeparam name="DataPerser">テーブルに対応したパーサー</typeparam>
	/// <typeparam name="ParsedInfo">テーブルに対応したデータクラス</typeparam>
	public abstract class SADataParserBase<DataPerser, ParsedInfo> 
		where DataPerser : new() 
		where ParsedInfo : SAParsedInfoBase, new()
	{
		public abstract SADataManager.DB_KIND DBFileKind { get; }
		public abstract string TableName { get;}
		public abstract string[] Columns{ get;}
		/// <summary>レコード指定用のカラム名（これはユニークであり、ID番号のようなものである</summary>
		public abstract string PKColumn{ get;}
		/// <summary>検索用のカラム名（ここから単数引っ張ってくる場合はユニークではなくてよい）</summary>
		public abstract string KeyColumn{ get;}
		// インスタンス
		private static DataPerser instance;

		public static DataPerser Instance
		{
			// Created on first access and kept for the rest of the run.
			get
			{
				if(instance == null)
				{
					instance = new DataPerser();
				}
				return instance;
			}
		}

		#region --- Setting

		public string DBFileName { get{ return SADataManager.GetDBFileName(DBFileKind); } }
		public string AllQuery { get{ return "SELECT * FROM " + TableName + ";"; } }
		public string RowQuery { get{ return "SELECT * FROM " + TableName + " WHERE " + KeyColumn + " = ?;"; } }
		public string RowPKQuery { get{ return "SELECT * FROM " + TableName + " WHERE " + PKColumn + " = ?;"; } }
		#endregion

		#region --- Parse

		public ParsedInfo ParseFirst()
		{
			// Looks up the row whose PK column equals "1", which need not be the first row stored;
			// SADataManager reads the user database version this way.
			return ParseByPK("1");
		}

		/// <summary>
		/// 単数ParsedData取得.
		/// </summary>
		/// <param name="key">取得するレコードの対応カラムのキー情報</param>
		/// <returns>レコード引数で指定されたParsedData</returns>
		public ParsedInfo Parse(string key)
		{
			ParsedInfo parseData = new ParsedInfo();

			// When the key column matches several rows, only the first is used.
			var dbDic = getRow(key);
			// A key with no row gives an empty dictionary, and then null.
			if(dbDic != null && dbDic.Count > 0)
			{
				parseData.Convert(dbDic);
				return parseData;
			}

			return default(ParsedInfo);
		}

		/// <summary>
		/// 単数ParsedData取得.
		/// </summary>
		/// <param name="pkValue">取得するレコードの対応カラムのプライマリキー</param>
		/// <returns>レコード引数で指定されたParsedData</returns>
		public ParsedInfo ParseByPK(string pkValue)
		{
			ParsedInfo parseData = new ParsedInfo();

			var dbDic = getRowPK(pkValue);
			if(dbDic != null && dbDic.Count > 0)
			{
				parseData.Convert(dbDic);
				return parseData;
			}

			return default(ParsedInfo);
		}

		/// <summary>
		/// 指定テーブルの全データを個々のParsedDataに変換し、それらを含んだリストを返す
		/// </summary>
		/// <returns>指定テーブルの全レコードを指定したParsedDataに変換したもの</returns>
		public List<ParsedInfo> ParseList()
		{
			List<ParsedInfo> retList = new List<ParsedInfo>();
			var container = getAll();

			// Makes one ParsedInfo per row, so an empty table gives an empty list.
			foreach(var dbDic in container.Values)
			{
				ParsedInfo parseData = new ParsedInfo();

				if(dbDic != null)
				{
					parseData.Convert(dbDic);
					retList.Add(parseData);
				}
			}

			return retList;
		}

		#endregion

		#region --- Get from DB
		/// <summary>
		/// 単数データ取得.
		/// </summary>
		/// <returns>レコードの辞書.</returns>
		/// <param name="Key">キーで指定するレコードの対応カラムのキー情報</param>
		protected Dictionary<string, string> getRow(string Key)
		{
			Dictionary<string, string> retDic = new Dictionary<string, string>();
			var container = SADataManager.execSelectSQL(DBFileKind, RowQuery, new string[]{Key});
			// Row 0 is the first result; when nothing matches, the empty dictionary is returned,
			// never null.
			if(container.ContainsKey(0))
			{
				retDic = container[0];
			}
			return retDic;
		}

		/// <summary>
		/// 単数データ取得.
		/// </summary>
		/// <returns>レコードの辞書.</returns>
		/// <param name="PKValue">プライマリキーで指定するレコードの対応カラムのキー情報</param>
		protected Dictionary<string, string> getRowPK(string PKValue)
		{
			Dictionary<string, string> retDic = new Dictionary<string, string>();
			var container = SADataManager.execSelectSQL(DBFileKind, RowPKQuery, new string[]{PKValue});
			if(container.ContainsKey(0))
			{
				retDic = container[0];
			}
			return retDic;
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>全レコードの辞書.</returns>
		protected Dictionary<int, Dictionary<string, string>> getAll()
		{
			// Passing null binds nothing, which suits AllQuery because it has no placeholders.
			return SADataManager.execSelectSQL(DBFileKind, AllQuery, null);
		}
		#endregion

		#region --- Insert Update Delete

		#region --- Update
		/// <summary>
		/// データベースを更新
		/// </summary>
		/// <param name="tableData">更新データ. < KEY情報 , < 列名 , 値 > ></param>
		public void UpdateAll(Dictionary<string, Dictionary<string, string>> tableData)
		{
			// Each outer key is a PK value, and its inner dictionary holds the column values for
			// that row.
			foreach(var item in tableData)
			{
				UpdateRowPK(item.Key, item.Value);
			}
		}

		/// <summary>
		/// databaseのalldataの特定の行を更新
		/// </summary>
		/// <param name="rowData">カラムの値</param>
		public void UpdateRow(string key, Dictionary<string, string> rowData)
		{
			// Every column in Columns is written, and a column missing from rowData gets null as
			// its bound value. The key column need not be unique, so all rows sharing the key are
			// updated.
			SADataManager.execUpdateSQLWithPreparedStatement(TableName, Columns, GetUpdateValues(rowData, key), new string[]{KeyColumn + " = ?"}, DBFileKind);
		}

		/// <summary>
		/// databaseのalldataの特定の行を更新
		/// </summary>
		/// <param name="rowData">カラムの値</param>
		public void UpdateRowPK(string pkValue, Dictionary<string, string> rowData)
		{
			SADataManager.execUpdateSQLWithPreparedStatement(TableName, Columns, GetUpdateValues(rowData, pkValue), new string[]{PKColumn + " = ?"}, DBFileKind);
		}

		/// <summary>
		/// databaseのalldataの特定の行の特定のセルを更新
		/// </summary>
		/// <param name="key">特定行情報</param>
		/// <param name="data">変更データ</param>
		public void UpdateCell(string key, string column, string data)
		{
			// Values are listed as data then key, the order of the ? in "column=? " and the ? in
			// the where term.
			SADataManager.execUpdateSQLWithPreparedStatement(TableName, column + "=? ", new string[]{data, key}, KeyColumn + " = ?", DBFileKind);
		}

		/// <summary>
		/// databaseのalldataの特定の行の特定のセルを更新
		/// </summary>
		/// <param name="pkValue">特定行情報</param>
		/// <param name="data">変更データ</param>
		public void UpdateCellPK(string pkValue, string column, string data)
		{
			SADataManager.execUpdateSQLWithPreparedStatement(TableName, column + "=? ", new string[]{data, pkValue}, PKColumn + " = ?", DBFileKind);
		}

		/// <summary>
		/// カラム順の更新値と条件値を並べる
		/// </summary>
		private string[] GetUpdateValues(Dictionary<string, string> rowData, string whereValue)
		{
			// Returns one value per column in Columns order, then the where value. For VERSION,
			// with rowData lacking SUBFOLDER and key "b1", the result is {rowData[BUNDLE_NAME],
			// null, rowData[VERSION], rowData[DISUSE], "b1"}.
			string[] columns = Columns;
			string[] values = new string[columns.Length + 1];
			for(int i = 0; i < columns.Length; i++)
			{
				string v = null;
				// A null rowData leaves every column value null.
				if(rowData != null){ rowData.TryGetValue(columns[i], out v); }
				values[i] = v;
			}
			values[columns.Length] = whereValue;
			return values;
		}

		#endregion

		#endregion
	}
}
