/*
 * Reads one note row by ID from an SQLite file under the streaming assets folder and copies its
 * eight columns into a NoteData value. The connection, command and reader are each scoped with
 * using, so they are disposed on return. NoteData is a plain struct that carries those fields.
 */
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;

public static class DataBaseHandler
{
    public static NoteData GetNoteDataFromDatabase(int textID)
    {
        using (IDbConnection dbConnection = new SqliteConnection($"URI=file:" + Application.streamingAssetsPath + "/Database/korpus.db"))
        {
            dbConnection.Open();
            NoteData data = new NoteData();

            using (IDbCommand dbCommand = dbConnection.CreateCommand())
            {
                // The ID is bound as a parameter rather than joined into the SQL text.
                string TextQuery = "SELECT * FROM Notes WHERE ID=@id";
                dbCommand.CommandText = TextQuery;
                IDbDataParameter idParameter = dbCommand.CreateParameter();
                idParameter.ParameterName = "@id";
                idParameter.Value = textID;
                dbCommand.Parameters.Add(idParameter);
                using (IDataReader reader = dbCommand.ExecuteReader())
                {
                    // If no row matches, the loop never runs and the returned struct keeps its
                    // defaults: zero numbers and null strings. If several rows match, the last one
                    // read wins.
                    while (reader.Read())
                    {
                        // Columns are read by position, so the table's column order must match
                        // indices 0 to 7.
                        data.ID = reader.GetInt32(0);
                        data.Act = reader.GetInt32(1);
                        data.Name = reader.GetString(2);
                        data.TextColor = reader.GetString(3);
                        data.TextFont = reader.GetString(4);
                        data.HighlightWord = reader.GetString(5);
                        data.HighlightColor = reader.GetString(6);
                        data.TextEng = reader.GetString(7);
                    }
                    reader.Close();
                }
            }

            dbConnection.Close();
            return data;
        }
    }
}
public struct NoteData
{
    public int ID;
    public int Act;
    public string Name;
    public string TextColor;
    public string TextFont;
    public string HighlightWord;
    public string HighlightColor;
    public string TextEng;

    public NoteData(int id, int act, string name, string textColor, string textFont, string highlightWord, string hightlightColor, string textEng)
    {
        ID = id;
        Act = act;
        Name = name;
        TextColor = textColor;
        TextFont = textFont;
        HighlightWord = highlightWord;
        HighlightColor = hightlightColor;
        TextEng = textEng;
    }
}
