// Stand-in for SQL Server's client (System.Data.SqlClient): the connection and transaction hand
// the work to PostgreSQL through Npgsql.
using System;
using System.Data;
using Npgsql;

namespace System.Data.SqlClient
{
   public class SqlConnection : IDisposable
   {
      internal readonly NpgsqlConnection Inner;

      public SqlConnection(string connectionString)
      {
         // The connection string is handed to NpgsqlConnection as is, so it takes Npgsql keywords
         // such as Host and Port, not SQL Server's.
         Inner = new NpgsqlConnection(connectionString);
      }

      public ConnectionState State => Inner.State;
      public void Open() => Inner.Open();
      public void Close() => Inner.Close();
      public SqlTransaction BeginTransaction() => new SqlTransaction(Inner.BeginTransaction());
      public void Dispose() => Inner.Dispose();
   }

   public class SqlTransaction : IDisposable
   {
      internal readonly NpgsqlTransaction Inner;

      internal SqlTransaction(NpgsqlTransaction inner)
      {
         Inner = inner;
      }

      public void Commit() => Inner.Commit();
      public void Rollback() => Inner.Rollback();
      public void Dispose() => Inner.Dispose();
   }
}
