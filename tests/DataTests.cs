/*
 * Tests the SQLite layer on temporary copies of the bundled databases. Each test first calls
 * OpenDatabases, which resets the world, adds a lone SADataManager and pumps its Open coroutine
 * frame by frame until IsInit turns true. The tests then go through the raw SQL helpers, the
 * ResourceID and CommonUserInfo parsers and their write-back paths, and finally the DB_VERSION
 * setting that makes a reopen use file names with a version suffix.
 */
using System.IO;
using UnityEngine;
using WeldaNex;
using Xunit;

public class DataTests
{
	/// <summary>Opens temporary copies of the bundled databases, as SASystemManager does at boot.</summary>
	static void OpenDatabases()
	{
		// Starts from an empty world so that databases and objects left by an earlier test do not
		// leak into this one.
		World.Reset();
		SADataManager manager = new GameObject("SADataManager").AddComponent<SADataManager>();
		manager.StartCoroutine(SADataManager.Open());
		// Open is a coroutine, so it only advances when Engine.Step runs a frame. The cap of 20
		// frames keeps a stuck open from hanging the run; the assert below then fails instead.
		for (int i = 0; i < 20 && !SADataManager.IsInit; i++) Engine.Step();
		Assert.True(SADataManager.IsInit);
	}

	[Fact]
	public void Sql_helpers_insert_replace_update_delete_drop_and_select()
	{
		OpenDatabases();
		SADataManager.execCreateTableSQL("T", new[] { "ID INTEGER PRIMARY KEY", "NAME", "N" });
		SADataManager.execInsertSQL("T", new[] { "ID", "NAME" }, new[] { "1", "a" });
		// The trailing true makes this second insert of ID 1 replace the first row, so the select
		// finds two rows and row 1's NAME is "b", not "a".
		SADataManager.execInsertSQL("T", new[] { "ID", "NAME" }, new[] { "1", "b" }, true);
		// A null value is stored as SQL NULL, and the test expects it to read back as an empty
		// string, not null.
		SADataManager.execInsertSQL("T", new[] { "ID", "NAME", "N" }, new[] { "2", "c", null });
		var rows = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM T ORDER BY ID;");
		Assert.Equal(2, rows.Count);
		Assert.Equal("b", rows[0]["NAME"]);
		Assert.Equal("", rows[1]["N"]);

		// The values list holds the SET values first and the WHERE parameters after them: "x" and
		// "7" go to NAME and N, and "1" fills ID = ?.
		SADataManager.execUpdateSQLWithPreparedStatement("T", new[] { "NAME", "N" }, new[] { "x", "7", "1" }, new[] { "ID = ?" });
		SADataManager.execUpdateSQLWithPreparedStatement("T", "NAME=? ", new[] { "y", "2" }, "ID = ?");
		SADataManager.execUpdateSQL("T", "N=3 ", "ID = 2");
		// The expression is evaluated against the current value: row 1's N was set to 7 two lines
		// up and becomes 8, which the select below checks.
		SADataManager.execUpdateSQL("T", new[] { "N=N+1" }, new[] { "ID = 1" });
		// The select can take ? parameters too; "1" binds to ID >= ?, so both rows come back in ID
		// order.
		rows = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM T WHERE ID >= ? ORDER BY ID;", new[] { "1" });
		Assert.Equal("x", rows[0]["NAME"]);
		Assert.Equal("8", rows[0]["N"]);
		Assert.Equal("y", rows[1]["NAME"]);
		Assert.Equal("3", rows[1]["N"]);

		// The delete has no condition, so it empties the table but keeps it; only the drop below
		// removes it.
		SADataManager.execDeleteSQL(SADataManager.DB_KIND.USER, "T");
		Assert.Empty(SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM T;"));
		SADataManager.execDropTableSQL("T");
		// sqlite_master lists the tables of the user database, so an empty result there proves the
		// drop took effect.
		Assert.Empty(SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT name FROM sqlite_master WHERE name = 'T';"));
	}

	[Fact]
	public void Parsers_read_rows_by_key_and_pk_and_write_them_back()
	{
		OpenDatabases();
		SADataParser_ResourceID parser = SADataParser_ResourceID.Instance;
		// Parse looks a row up by its RESOURCE_ID key, and ParseByPK looks it up by primary key.
		// The round trip below checks that both reach the same row.
		SAParsedInfo_ResourceID top = parser.Parse("RES_ID_UISCREENTOP");
		Assert.Equal("UI/Screen/UIScreenTop", top._path);
		Assert.Equal("", top._atlas);
		Assert.Equal("RES_ID_UISCREENTOP", parser.ParseByPK(top._pkValue)._resourceId);
		Assert.Equal("1", parser.ParseFirst()._pkValue);
		// ParseList must return one parsed object for each row that the parser's own AllQuery
		// selects.
		Assert.Equal(SADataManager.execSelectSQL(SADataManager.DB_KIND.RESOURCE_ID, parser.AllQuery).Count, parser.ParseList().Count);
		Assert.Null(parser.Parse("RES_ID_NOTHING"));
		Assert.Null(parser.ParseByPK("9999"));

		top._path = "UI/Other";
		// UpdateDB writes the edited fields of this parsed object back to its row, so a fresh
		// Parse sees the new path.
		top.UpdateDB();
		Assert.Equal("UI/Other", parser.Parse("RES_ID_UISCREENTOP")._path);
		parser.UpdateCell("RES_ID_UISCREENTOP", "ATLAS", "atlasA");
		Assert.Equal("atlasA", parser.Parse("RES_ID_UISCREENTOP")._atlas);
		parser.UpdateCellPK(top._pkValue, "ATLAS", "atlasB");
		Assert.Equal("atlasB", parser.Parse("RES_ID_UISCREENTOP")._atlas);
		// Revert turns the parsed object back into a column-to-value row. The test edits PATH in
		// that row and writes it back whole through UpdateRowPK, and then through UpdateAll keyed
		// by primary key.
		var row = parser.Parse("RES_ID_UISCREENTOP").Revert();
		row["PATH"] = "UI/Third";
		parser.UpdateRowPK(top._pkValue, row);
		Assert.Equal("UI/Third", parser.Parse("RES_ID_UISCREENTOP")._path);
		row["PATH"] = "UI/Fourth";
		parser.UpdateAll(new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> { { top._pkValue, row } });
		Assert.Equal("UI/Fourth", parser.Parse("RES_ID_UISCREENTOP")._path);

		SAParsedInfo_CommonUserInfo user = SADataParser_CommonUserInfo.Instance.ParseFirst();
		Assert.Equal("token0", user._token);
		// SACommonAPIManager reads its user id, token and password from the same CommonUserInfo
		// row, so after UpdateDB its getters return the new token.
		Assert.Equal(SACommonAPIManager.GetUserID(), user._user_id);
		user._token = "token1";
		user.UpdateDB();
		Assert.Equal("token1", SACommonAPIManager.GetRequestToken());
		Assert.Equal(user._passward, SACommonAPIManager.GetPassword());
	}

	[Fact]
	public void A_db_version_opens_versioned_file_names()
	{
		OpenDatabases();
		// Setting DB_VERSION to 3 and copying resource_id to a file with the suffix "3" prepares
		// the versioned file that the reopen below is expected to use.
		SADataParser_CommonUserInfo.Instance.UpdateCellPK("1", "DB_VERSION", "3");
		File.Copy(SADataManager.GetDBFilePath(SADataManager.DB_KIND.RESOURCE_ID), SADataManager.GetDBFilePath(SADataManager.DB_KIND.RESOURCE_ID) + "3");
		SADataManager.Instance.StartCoroutine(SADataManager.Open());
		for (int i = 0; i < 20 && !SADataManager.IsInit; i++) Engine.Step();
		// This write is expected to land in the versioned copy; the plain file is opened directly
		// afterwards to show it still holds the original path.
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_UISCREENTOP", "PATH", "versioned");
		// The manager's connection is closed before the file is opened through a second SQLiteDB.
		SADataManager.CloseDB();
		Assert.Equal(3, SADataManager.DBInfo._DBVer);
		// The name and URL the test expects carry no version suffix, even though DBVer is now 3.
		Assert.Equal("resource_id", SADataManager.GetDBFileName(SADataManager.DB_KIND.RESOURCE_ID));
		Assert.Equal("http://127.0.0.1:8780/db/resource_id", SADataManager.GetDBFileURL(SADataManager.DB_KIND.RESOURCE_ID));
		SQLiteDB plain = new SQLiteDB();
		plain.Open(SADataManager.GetDBFilePath(SADataManager.DB_KIND.RESOURCE_ID));
		SQLiteQuery q = new SQLiteQuery(plain, "SELECT PATH FROM RESOURCE_ID_MST WHERE RESOURCE_ID = 'RES_ID_UISCREENTOP'");
		Assert.True(q.Step());
		Assert.Equal("UI/Screen/UIScreenTop", q.GetString("PATH"));
		// The query is released before its database is closed.
		q.Release();
		plain.Close();
	}
}
