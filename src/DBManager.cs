using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The local SQLite database (persistentDataPath/app.db): user data and the regions of the address picker.
/// Built from Resources/db/schema on first use. Values always go in as parameters.
/// </summary>
public class DBManager
{
    static DBManager instance = null;

    SqliteConnection mConnection;

    public static DBManager dbInstance
    {
        get
        {
            if (null == instance)
            {
                instance = new DBManager();
            }
            return instance;
        }
    }

    DBManager()
    {
        mConnection = new SqliteConnection(ConstantPath.dbConnectPathHead + Application.persistentDataPath + "/app.db");
        mConnection.Open();

        SqliteCommand command = mConnection.CreateCommand();
        command.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table'";
        if (0 == System.Convert.ToInt32(command.ExecuteScalar()))
        {
            command.CommandText = Resources.Load<TextAsset>("db/schema").text;
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Adds a row; values in the table's column order.
    /// </summary>
    public void InsertValues(string table, string[] values)
    {
        SqliteCommand command = mConnection.CreateCommand();
        string[] names = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            names[i] = "@v" + i;
            command.Parameters.AddWithValue(names[i], values[i]);
        }
        command.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Sets the columns of colValuePairs (column, value, column, value...) in the rows that match
    /// whereColValue (column, value).
    /// </summary>
    public void UpdateData(string table, string[] colValuePairs, string[] whereColValue)
    {
        SqliteCommand command = mConnection.CreateCommand();
        command.CommandText = "UPDATE " + table + " SET " + Pairs(command, colValuePairs, "@s", ", ")
            + " WHERE " + Pairs(command, whereColValue, "@w", " AND ");
        command.ExecuteNonQuery();
    }

    public SqliteDataReader SelectFullTableData(string table)
    {
        SqliteCommand command = mConnection.CreateCommand();
        command.CommandText = "SELECT * FROM " + table;
        return command.ExecuteReader();
    }

    /// <summary>
    /// The columns cols of the rows that match whereColValue (column, value).
    /// </summary>
    public SqliteDataReader SelectData(string table, string[] cols, string[] whereColValue)
    {
        SqliteCommand command = mConnection.CreateCommand();
        command.CommandText = "SELECT " + string.Join(", ", cols) + " FROM " + table
            + " WHERE " + Pairs(command, whereColValue, "@w", " AND ");
        return command.ExecuteReader();
    }

    /// <summary>
    /// "column = @prefix0" for each (column, value) pair, joined by separator; the values become parameters.
    /// </summary>
    static string Pairs(SqliteCommand command, string[] pairs, string prefix, string separator)
    {
        string[] parts = new string[pairs.Length / 2];
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = pairs[2 * i] + " = " + prefix + i;
            command.Parameters.AddWithValue(prefix + i, pairs[2 * i + 1]);
        }
        return string.Join(separator, parts);
    }
}
