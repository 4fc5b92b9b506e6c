/*
 * Table Unity can show in the Inspector: pairs are serialized in a List, and a Dictionary is built
 * from it on the first GetTable and reused. GetValue and SetValue work on the Dictionary, Apply
 * copies it back into the List so edits are serialized, and Reset empties both. TPair is a
 * concrete subclass of KeyAndValue; the new() constraint lets ConvertDictionaryToList create its
 * instances.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace WeldaNex.Serialize{
	[Serializable]
	public class TableBase<TKey,TValue,TPair> where TPair : KeyAndValue<TKey,TValue>, new(){
		
		//InspectorからデシリアライズするためにListを用意
		[SerializeField]
		protected List<TPair> list;
		//実際に使うのは前提はこっちのテーブル
		protected Dictionary<TKey, TValue> table;

		public TableBase(){list = new List<TPair>();}

		//Inspectorからデシリアライズした物を参照してテーブルを作成
		public Dictionary<TKey, TValue> GetTable(){
			if(table == null) {
				// Built once. Later changes to the list are not seen while the table exists, and
				// duplicate keys in the list make Dictionary.Add throw.
				table = ConvertListToDictionary(list);
			}
			return table;
		}

		public TValue GetValue(TKey key){
			if(GetTable().Keys.Contains( key )){
				return GetTable()[key];
			}
			// A missing key gives the type's default, such as null for a string value.
			return default(TValue);
		}

		public void SetValue(TKey key, TValue value){
			// This GetTable call creates the table if needed, so the direct table accesses below
			// never see null.
			if(GetTable().Keys.Contains( key )){
				table[key] = value;
			}
			else{
				table.Add(key, value);
			}
		}

		/// <summary>
		/// テーブルを全て初期化する
		/// </summary>
		public void Reset(){
			table = new Dictionary<TKey, TValue>();
			list = new List<TPair>();
		}

		/// <summary>
		/// 編集画面からの結果を反映させる
		/// </summary>
		public void Apply(){
			list = ConvertDictionaryToList(table);
		}

		//TableクラスのDictionaryとListを相互に変換するメソッド 
		private static Dictionary<TKey, TValue> ConvertListToDictionary(List<TPair> list)
		{
			var dictionary = new Dictionary<TKey, TValue>();
			foreach (var pair in list)
			{
				dictionary.Add(pair.Key, pair.Value);
			}
			return dictionary;
		}
		
		private static List<TPair> ConvertDictionaryToList(Dictionary<TKey, TValue> table)
		{
			var list = new List<TPair>();

			if(table != null){
				foreach(var pair in table){
					var keyAndValue = new TPair();
					keyAndValue.Key = pair.Key;
					keyAndValue.Value = pair.Value;
					list.Add(keyAndValue);
				}
			}
			return list;
		}

	}

	[Serializable]
	public class KeyAndValue<TKey, TValue> {
		public TKey Key;
		public TValue Value;
	}

}
