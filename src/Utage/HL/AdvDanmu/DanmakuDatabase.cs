/*
 * Local SQLite cache of danmaku entries, kept in a Danmaku table. CacheJsonResponse writes each
 * item of a server response that is not stored yet, and GetDataByLabel and QueryDataList read rows
 * back into DanmakuJsonData objects. All SQL is built by string interpolation, with text values
 * passed through Escape so they fit inside single-quoted literals. The database is opened in
 * Start, so no query may run before Unity has called Start on this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using DG.Tweening;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuDatabase : MonoBehaviour
    {
        /// <summary>
        /// Null until Start runs; every query goes through the Database property and would throw
        /// NullReferenceException before then.
        /// </summary>
        private SqliteDatabase _database;
        public SqliteDatabase Database => _database;
        /// <summary>
        /// Rows are indexed by these names, so each must match a column of the Danmaku table
        /// exactly.
        /// </summary>
        private const string DbName = "danmaku.db";
        private const string ColumnScenarioLabel = "Label";
        private const string ColumnScenarioId = "ScenarioId";
        private const string ColumnSteamName = "SteamName";
        private const string ColumnContent = "Content";
        private const string ColumnTime = "Time";
        private const string ColumnColor = "Color";
        private const string ColumnIsStar = "IsStar";
        private const string ColumnIsCurrentUser = "IsCurrentUser";
        private const string ColumnDanmakuId = "DanmakuId";

        private void Start()
        {
            _database = new SqliteDatabase(DbName);
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a SQL string literal, e.g. it's
        /// becomes it''s; null passes through as null.
        /// </summary>
        private static string Escape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns every row whose Label matches, across all scenarios. Each column value is
        /// unboxed by a direct cast, so the stored type must match the cast exactly or an
        /// InvalidCastException is thrown.
        /// </summary>
        public List<DanmakuJsonData> GetDataByLabel(string label)
        {
            string sqlQuery = $"SELECT * FROM Danmaku WHERE Label = '{Escape(label)}'";
            List<DataRow> rows = Database.ExecuteQuery(sqlQuery).Rows;
            List<DanmakuJsonData> dataList = new List<DanmakuJsonData>(rows.Count);
            foreach (var row in rows)
            {
                DanmakuJsonData data = new DanmakuJsonData();
                data.ScenarioId = (int)row[ColumnScenarioId];
                data.SteamName = (string)row[ColumnSteamName];
                data.Color = (DanmakuColor)((int)row[ColumnColor]);
                data.Content = (string)row[ColumnContent];
                data.Time = (int)row[ColumnTime];
                // Integer flag columns: any nonzero value reads as true.
                data.IsStar = (int)row[ColumnIsStar] != 0;
                data.DanmakuId = (int)row[ColumnDanmakuId];
                data.Label = (string)row[ColumnScenarioLabel];
                data.IsCurrentUser = (int)row[ColumnIsCurrentUser] != 0;
                dataList.Add(data);
            }
            return dataList;
        }
        /// <summary>
        /// Stores the response's items under the response's label and skips any DanmakuId already
        /// in the table, so caching the same response twice adds no duplicate rows. Each item costs
        /// one lookup query plus at most one insert.
        /// </summary>
        public void CacheJsonResponse(DanmakuResponseData response)
        {
            RemoveCachedDataFromResponse(response);
            var label = response.Label;
            foreach (var data in response.DataList)
            {
                if (!Exist(data.DanmakuId))
                {
                    Insert(data, label);
                }
            }
        }

        private void RemoveCachedDataFromResponse(DanmakuResponseData response)
        {
            
        }

        /// <summary>
        /// True when at least one row has this DanmakuId, whatever its label.
        /// </summary>
        private bool Exist(int danmakuId)
        {
            string sqlQuery = $"SELECT * FROM Danmaku WHERE DanmakuId = {danmakuId}";
            var rows = Database.ExecuteQuery(sqlQuery).Rows;
            return rows.Count > 0;
        }

        /// <summary>
        /// Writes one row. The label comes from the argument rather than from jsonData.Label,
        /// IsCurrentUser is always written as 0, and IsStar becomes 0 or 1 through Convert.ToInt32.
        /// </summary>
        public void Insert(DanmakuJsonData jsonData, string label)
        {
            var scenarioId = jsonData.ScenarioId;
            var steamName = Escape(jsonData.SteamName);
            var content = Escape(jsonData.Content);
            var time = jsonData.Time;
            var color = (int)jsonData.Color;
            var danmakuId = jsonData.DanmakuId;
            var star = Convert.ToInt32(jsonData.IsStar);
            var isCurrentUser = 0;
            var sqlQuery =
                $"INSERT INTO Danmaku(Label,ScenarioId,SteamName,Content,Time,Color,IsStar,IsCurrentUser,DanmakuId) VALUES ('{Escape(label)}',{scenarioId},'{steamName}','{content}',{time},{color},{star},{isCurrentUser},{danmakuId})";
            Database.ExecuteNonQuery(sqlQuery);
        }

        /// <summary>
        /// Like GetDataByLabel but also filtered by ScenarioId, e.g. label A with scnId 3 returns
        /// only rows stored with both values. The row mapping is written out twice, so a column
        /// change must be made in both methods.
        /// </summary>
        public List<DanmakuJsonData> QueryDataList(string label, int scnId)
        {
            string sqlQuery = $"SELECT * FROM Danmaku WHERE Label='{Escape(label)}' AND ScenarioId={scnId}";
            List<DataRow> rows = Database.ExecuteQuery(sqlQuery).Rows;
            List<DanmakuJsonData> dataList = new List<DanmakuJsonData>(rows.Count);
            foreach (var row in rows)
            {
                DanmakuJsonData data = new DanmakuJsonData();
                data.ScenarioId = (int)row[ColumnScenarioId];
                data.SteamName = (string)row[ColumnSteamName];
                data.Color = (DanmakuColor)((int)row[ColumnColor]);
                data.Content = (string)row[ColumnContent];
                data.Time = (int)row[ColumnTime];
                data.IsStar = (int)row[ColumnIsStar] != 0;
                data.DanmakuId = (int)row[ColumnDanmakuId];
                data.Label = (string)row[ColumnScenarioLabel];
                data.IsCurrentUser = (int)row[ColumnIsCurrentUser] != 0;
                dataList.Add(data);
            }
            return dataList;
        }
    }
}
