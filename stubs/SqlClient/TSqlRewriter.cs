// Part of the SQL Server stand-in: carries the T-SQL that the data class and its schema use over to
// PostgreSQL. Only the forms those files use are handled.
using System.Data;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
   internal static class TSqlRewriter
   {
      public static string Rewrite(string sql)
      {
         // [name] -> "name"; a bare alias.Name -> alias."Name", so that case is kept.
         sql = Regex.Replace(sql, @"\[([^\]]+)\]", "\"$1\"");
         sql = Regex.Replace(sql, @"(?<![\w"".@])([A-Za-z_]\w*)\.([A-Za-z_]\w*)\b", "$1.\"$2\"");

         // UPDATE a SET a.X = b.X FROM T a INNER JOIN R b ON c -> UPDATE T a SET X = b.X FROM R b WHERE c
         var update = Regex.Match(sql, @"^\s*UPDATE\s+(\w+)\s+SET\s+(.*?)\s+FROM\s+(\S+)\s+\1\s+INNER\s+JOIN\s+(\S+)\s+(\w+)\s+ON\s+(.*)$", RegexOptions.Singleline);
         if (update.Success)
         {
            string alias = update.Groups[1].Value;
            string set = Regex.Replace(update.Groups[2].Value, @"(^|,\s*)" + alias + @"\.", "$1");
            sql = $"UPDATE {update.Groups[3].Value} {alias} SET {set} FROM {update.Groups[4].Value} {update.Groups[5].Value} WHERE {update.Groups[6].Value}";
         }

         // DELETE a FROM T a INNER JOIN R b ON c -> DELETE FROM T a USING R b WHERE c
         var delete = Regex.Match(sql, @"^\s*DELETE\s+(\w+)\s+FROM\s+(\S+)\s+\1\s+INNER\s+JOIN\s+(\S+)\s+(\w+)\s+ON\s+(.*)$", RegexOptions.Singleline);
         if (delete.Success)
         {
            var g = delete.Groups;
            sql = $"DELETE FROM {g[2].Value} {g[1].Value} USING {g[3].Value} {g[4].Value} WHERE {g[5].Value}";
         }

         // DDL: a table type becomes a composite type; bit, datetime and nvarchar get their names here.
         if (Regex.IsMatch(sql, @"\bCREATE\s+(TABLE|TYPE)\b", RegexOptions.IgnoreCase))
         {
            sql = Regex.Replace(sql, @"(\bCREATE\s+TYPE\s+.+?\s+AS)\s+TABLE\s*\(", "$1 (", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bbit\b", "boolean", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bdatetime\b", "timestamp", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bnvarchar\b", "varchar", RegexOptions.IgnoreCase);
         }
         return sql;
      }

      /// <summary>A table-valued parameter is read as a set of rows of its composite type.</summary>
      public static string TableParameter(string sql, string name, string typeName)
      {
         int dot = typeName.IndexOf('.');
         string type = $"\"{typeName.Substring(0, dot)}\".\"{typeName.Substring(dot + 1)}\"";
         return Regex.Replace(sql, "@" + name + @"\b", $"json_populate_recordset(NULL::{type}, @{name}::json)");
      }

      /// <summary>The rows as a JSON array of objects, DBNull as null.</summary>
      public static string ToJson(DataTable table)
      {
         using (var stream = new MemoryStream())
         {
            using (var writer = new Utf8JsonWriter(stream))
            {
               writer.WriteStartArray();
               foreach (DataRow row in table.Rows)
               {
                  writer.WriteStartObject();
                  foreach (DataColumn column in table.Columns)
                  {
                     writer.WritePropertyName(column.ColumnName);
                     object value = row[column];
                     if (value == DBNull.Value) writer.WriteNullValue();
                     else JsonSerializer.Serialize(writer, value, value.GetType());
                  }
                  writer.WriteEndObject();
               }
               writer.WriteEndArray();
            }
            return Encoding.UTF8.GetString(stream.ToArray());
         }
      }
   }
}
