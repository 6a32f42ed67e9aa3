using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MECF.Framework.Common.ControlDataContext;
using Npgsql;

namespace RtStandIn
{
    /// <summary>
    /// The RT's history database on PostgreSQL: it creates the shipped schema at start and runs the
    /// queries that it is given.
    /// </summary>
    public class RtDatabase
    {
        private readonly string _connectionString;

        public RtDatabase(string connectionString, string schemaFile)
        {
            _connectionString = connectionString;
            Execute(File.ReadAllText(schemaFile));
        }

        public int Execute(string sql, params object[] parameters)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, parameters))
                return command.ExecuteNonQuery();
        }

        public DataTable QueryData(string sql, params object[] parameters)
        {
            using (var connection = Open())
            using (var command = Command(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                var table = new DataTable("Result");
                table.Load(reader);
                return table;
            }
        }

        /// <summary>
        /// The samples of the given items during the run, read from the day tables of its chamber.
        /// </summary>
        public List<HistoryDataItem> GetHistoryData(List<string> keys, string recipeRunGuid)
        {
            var result = new List<HistoryDataItem>();
            var run = QueryData("SELECT process_in, process_begin_time, process_end_time FROM process_data WHERE guid = @p0", recipeRunGuid);
            if (run.Rows.Count == 0) return result;
            var chamber = (string)run.Rows[0][0];
            var from = (DateTime)run.Rows[0][1];
            var to = run.Rows[0][2] is DateTime end ? end : DateTime.Now;
            for (var day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                var table = day.ToString("yyyyMMdd") + "." + chamber;
                var columns = QueryData("SELECT column_name FROM information_schema.columns WHERE table_name = @p0", table)
                    .Rows.Cast<DataRow>().Select(r => (string)r[0]).Intersect(keys).ToList();
                if (columns.Count == 0) continue;
                var samples = QueryData(string.Format("SELECT time, {0} FROM \"{1}\" WHERE time >= @p0 AND time <= @p1 ORDER BY time",
                    string.Join(", ", columns.Select(c => "\"" + c + "\"")), table), from.Ticks, to.Ticks);
                foreach (DataRow row in samples.Rows)
                    for (var i = 0; i < columns.Count; i++)
                        if (!(row[i + 1] is DBNull))
                            result.Add(new HistoryDataItem { dateTime = new DateTime((long)row[0]), dbName = columns[i], value = Convert.ToDouble(row[i + 1]) });
            }
            return result;
        }

        private NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(_connectionString);
            connection.Open();
            return connection;
        }

        private static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            for (var i = 0; i < parameters.Length; i++)
                command.Parameters.AddWithValue("p" + i, parameters[i]);
            return command;
        }
    }
}
