/*
 * Deserializes JSON text and keeps only the top-level entries whose value is a string; numbers,
 * booleans, arrays, nested objects and nulls are dropped. Example: {"a":"x","b":1} gives a→x.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WeldaNex
{
	public class SAUtility
	{

		/// <summary>
		/// JSON文字列を解析し、値が文字列の項目をDictionaryにまとめる
		/// </summary>
		/// <returns>キーと文字列値のテーブル</returns>
		/// <param name="data">Data.</param>
		public static Dictionary<string, string> ParseJSONtoDictionary(string data){

			Dictionary<string, string> table = new Dictionary<string, string>();
			var jsonData = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;

			foreach(string str in jsonData.Keys){
				if(jsonData[str] is string){
					table.Add( str, jsonData[str] as string );
				}
			}

			return table;
		}
	}
}
