// Stand-in for SQL Server's client (System.Data.SqlClient): commands, parameters and the data
// adapter run on PostgreSQL through Npgsql, with the T-SQL text carried over by TSqlRewriter.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.SqlClient
{
   public class SqlParameter
   {
      public SqlParameter(string parameterName, SqlDbType dbType)
      {
         ParameterName = parameterName;
         SqlDbType = dbType;
      }

      public string ParameterName { get; }
      public SqlDbType SqlDbType { get; }
      public object Value { get; set; }
      /// <summary>For a Structured parameter: the table type, as "schema.name".</summary>
      public string TypeName { get; set; }
   }

   public class SqlParameterCollection
   {
      internal readonly List<SqlParameter> Items = new List<SqlParameter>();

      public SqlParameter Add(SqlParameter parameter)
      {
         Items.Add(parameter);
         return parameter;
      }

      public SqlParameter AddWithValue(string parameterName, object value)
      {
         // This stub marks every AddWithValue parameter NVarChar, whereas SqlClient infers the
         // type from the value.
         return Add(new SqlParameter(parameterName, SqlDbType.NVarChar) { Value = value });
      }
   }

   public class SqlCommand : IDisposable
   {
      public SqlConnection Connection { get; set; }
      public SqlTransaction Transaction { get; set; }
      public CommandType CommandType { get; set; } = CommandType.Text;
      public string CommandText { get; set; }
      public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

      public int ExecuteNonQuery()
      {
         using (var command = ToNpgsql())
         {
            return command.ExecuteNonQuery();
         }
      }

      internal NpgsqlCommand ToNpgsql()
      {
         var command = new NpgsqlCommand(null, Connection.Inner, Transaction?.Inner);
         string sql = TSqlRewriter.Rewrite(CommandText);
         foreach (var parameter in Parameters.Items)
         {
            string name = parameter.ParameterName.TrimStart('@');
            if (parameter.SqlDbType == SqlDbType.Structured)
            {
               sql = TSqlRewriter.TableParameter(sql, name, parameter.TypeName);
               command.Parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Text) { Value = TSqlRewriter.ToJson((DataTable)parameter.Value) });
            }
            else
            {
               // A null Value goes out as DBNull here; SqlClient treats a null Value as not
               // supplied, and the command fails.
               command.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
            }
         }
         command.CommandText = sql;
         return command;
      }

      public void Dispose()
      {
      }
   }

   public class SqlDataAdapter : IDisposable
   {
      private readonly SqlCommand _command;

      public SqlDataAdapter(SqlCommand command)
      {
         _command = command;
      }

      public int Fill(DataSet dataSet)
      {
         using (var command = _command.ToNpgsql())
         using (var adapter = new NpgsqlDataAdapter(command))
         {
            return adapter.Fill(dataSet);
         }
      }

      public void Dispose()
      {
      }
   }
}
