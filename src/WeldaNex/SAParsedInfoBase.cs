/*
 * Base for one parsed table row: Convert fills fields from a column-to-text dictionary, Revert
 * builds that dictionary back, and UpdateDB writes it to the database. The subclasses' Convert
 * sets _pkValue and _keyValue, and their UpdateDB relies on _keyValue.
 */
using System;
using System.Collections.Generic;

namespace WeldaNex
{
	public abstract class SAParsedInfoBase
	{
		// レコード指定用のカラム名（これはユニークであり、ID番号のようなものである
		public string _pkValue;
		// 検索用のカラム名（ここから単数引っ張ってくる場合はユニークではなくてよい）
		public string _keyValue;
		
		/// <summary>DBから取得した辞書データをParsedDataに変換する</summary>
		/// <param name="dbDic">DBから取得した辞書データ</param>
		public abstract void Convert(Dictionary<string, string> dbDic);

		/// <summary>ParsedDataからのレコードのデータへの変換.</summary>
		/// <returns>そのレコード格納用の辞書</returns>
		public abstract Dictionary<string, string> Revert();

		/// <summary>このParsedInfoに保存されたレコードをDBに書き込む</summary>
		public abstract void UpdateDB();
	}
}
