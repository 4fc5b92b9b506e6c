/*
 * Holds app information from an API response: id, app version, database version, a base URL read
 * from "detail", and four private database indexes. The string constructor parses JSON with
 * SAUtility and passes the dictionary to the other constructor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WeldaNex
{
public class SAApiAppInfo
{
	public int		_id;
	public int		_appver;
	public int		_dbVersion;
	public string 	_baseURL;
	private int 	_appDBIndex;
	private int 	_langDBIndex;
	private int 	_verDBIndex;
	private int		_resourceDBIndex;

	public SAApiAppInfo(string data)
	: this(SAUtility.ParseJSONtoDictionary(data))
	{
	}

	/// <summary>
	/// Every key must be present, or the dictionary indexer throws; a non-numeric value makes
	/// int.Parse throw.
	/// </summary>
	public SAApiAppInfo(Dictionary<string, string> dic)
	{
		_id 			= int.Parse (dic ["id"]);
		_appver 		= int.Parse (dic ["appver"]);
		_dbVersion 		= int.Parse (dic ["db_version"]);
		_baseURL 		= dic ["detail"];
		_appDBIndex 	= int.Parse (dic ["appdb"]);
		_langDBIndex 	= int.Parse (dic ["langdb"]);
		_verDBIndex 	= int.Parse (dic ["verdb"]);
		_resourceDBIndex = int.Parse(dic["resourcedb"]);
	}
}
}
