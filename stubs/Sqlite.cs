// Stand-in for the Unity SQLite wrapper (SqliteDatabase, DataTable, DataRow) over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

// Column name to value: INTEGER as int (long when it does not fit), TEXT as string, NULL as null.
public class DataRow : Dictionary<string, object>
{
}

public class DataTable
{
    public List<DataRow> Rows { get; } = new List<DataRow>();
}

public class SqliteDatabase
{
    readonly string connectionString;

    // Opens persistentDataPath/dbName, first copying it from streamingAssetsPath when missing there.
    public SqliteDatabase(string dbName)
    {
        string path = Path.Combine(Application.persistentDataPath, dbName);
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string source = Path.Combine(Application.streamingAssetsPath, dbName);
            if (File.Exists(source))
            {
                File.Copy(source, path);
            }
        }
        connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
    }

    public DataTable ExecuteQuery(string query)
    {
        var table = new DataTable();
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = query;
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var row = new DataRow();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                if (value is long number && number >= int.MinValue && number <= int.MaxValue)
                {
                    value = (int)number;
                }
                row[reader.GetName(i)] = value;
            }
            table.Rows.Add(row);
        }
        return table;
    }

    public void ExecuteNonQuery(string query)
    {
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = query;
        command.ExecuteNonQuery();
    }
}
