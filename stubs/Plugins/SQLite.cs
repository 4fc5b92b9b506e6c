// Replacement for the SQLite plugin's SQLiteDB and SQLiteQuery: they hand on to
// Microsoft.Data.Sqlite. Values bind in order to the query's "?" placeholders.
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
	SqliteConnection _connection;

	public SqliteConnection Connection() { return _connection; }

	public void Open(string path)
	{
		_connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		_connection.Open();
	}

	public void Close()
	{
		if (_connection == null) return;
		_connection.Dispose();
		_connection = null;
	}
}

public class SQLiteQuery
{
	public const int SQLITE_INTEGER = 1;
	public const int SQLITE_FLOAT = 2;
	public const int SQLITE_TEXT = 3;
	public const int SQLITE_BLOB = 4;
	public const int SQLITE_NULL = 5;

	readonly SqliteCommand _command;
	SqliteDataReader _reader;

	public SQLiteQuery(SQLiteDB db, string query)
	{
		_command = db.Connection().CreateCommand();
		_command.CommandText = NumberPlaceholders(query);
	}

	/// <summary>Microsoft.Data.Sqlite binds by name, so each bare "?" becomes "?1", "?2" ... in order.</summary>
	static string NumberPlaceholders(string query)
	{
		StringBuilder sb = new StringBuilder();
		char quote = '\0';
		int n = 0;
		for (int i = 0; i < query.Length; i++)
		{
			char c = query[i];
			sb.Append(c);
			if (quote != '\0') { if (c == quote) quote = '\0'; }
			else if (c == '\'' || c == '"') quote = c;
			else if (c == '?' && (i + 1 >= query.Length || !char.IsDigit(query[i + 1]))) sb.Append(++n);
		}
		return sb.ToString();
	}

	public void Bind(string value)
	{
		_command.Parameters.AddWithValue("?" + (_command.Parameters.Count + 1), (object)value ?? System.DBNull.Value);
	}

	/// <summary>Runs the statement on the first call; true while there is a row to read.</summary>
	public bool Step()
	{
		if (_reader == null) _reader = _command.ExecuteReader();
		return _reader.Read();
	}

	public string[] Names
	{
		get
		{
			string[] names = new string[_reader.FieldCount];
			for (int i = 0; i < names.Length; i++) names[i] = _reader.GetName(i);
			return names;
		}
	}

	/// <summary>The storage class of this row's value in that column.</summary>
	public int GetFieldType(string name)
	{
		int i = _reader.GetOrdinal(name);
		if (_reader.IsDBNull(i)) return SQLITE_NULL;
		System.Type t = _reader.GetFieldType(i);
		if (t == typeof(long)) return SQLITE_INTEGER;
		if (t == typeof(double)) return SQLITE_FLOAT;
		if (t == typeof(string)) return SQLITE_TEXT;
		return SQLITE_BLOB;
	}

	public int GetInteger(string name) { return _reader.GetInt32(_reader.GetOrdinal(name)); }
	public double GetDouble(string name) { return _reader.GetDouble(_reader.GetOrdinal(name)); }
	public string GetString(string name) { return _reader.GetString(_reader.GetOrdinal(name)); }

	public void Release()
	{
		if (_reader != null) _reader.Dispose();
		_command.Dispose();
	}
}
