/*
 * Sets up the database shared by the data tests. The SqlClient classes used here run on
 * PostgreSQL. The constructor connects to the postgres database, recreates forms_test from
 * template1, then opens one connection that lives as long as the fixture and runs the schema file
 * on it batch by batch. Query reads tables directly through that connection. Operations hands the
 * data class the same connection wrapped in HostConnection, which offers no transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using FireFormInterfaces;
using Xunit;

namespace Forms1099R.Tests
{
   /// <summary>A database made fresh for the run from template1, with the schema file applied.</summary>
   public class TestDatabase : IDisposable
   {
      public const string Server = "Host=127.0.0.1;Port=55432;Username=postgres;";
      public readonly string ConnectionString = Server + "Database=forms_test";
      public readonly SqlConnection Connection;

      public TestDatabase()
      {
         using (var admin = new SqlConnection(Server + "Database=postgres;Pooling=false"))
         {
            admin.Open();
            // Dropping first keeps CREATE DATABASE from failing when a forms_test is left over.
            Run(admin, "DROP DATABASE IF EXISTS forms_test");
            Run(admin, "CREATE DATABASE forms_test TEMPLATE template1");
         }
         Connection = new SqlConnection(ConnectionString);
         Connection.Open();
         string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "_1099_R_Schema.sql"));
         // With Multiline, ^ and $ match at each line, so only lines holding just GO split the
         // batches; blank batches, such as after a final GO, are skipped.
         foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline))
         {
            if (batch.Trim().Length > 0) Run(Connection, batch);
         }
      }

      public static void Run(SqlConnection connection, string sql)
      {
         using (var command = new SqlCommand { Connection = connection, CommandText = sql })
         {
            command.ExecuteNonQuery();
         }
      }

      /// <summary>Rows of the stored table, read past the data class.</summary>
      public DataTable Query(string sql)
      {
         using (var command = new SqlCommand { Connection = Connection, CommandText = sql })
         using (var adapter = new SqlDataAdapter(command))
         {
            var dataSet = new DataSet();
            adapter.Fill(dataSet);
            // Only the first result set is returned.
            return dataSet.Tables[0];
         }
      }

      /// <summary>The data class as a host sets it up.</summary>
      public _1099_R_DatabaseOperations Operations()
      {
         var operations = new _1099_R_DatabaseOperations();
         operations.SetConnection(new HostConnection(Connection));
         return operations;
      }

      public void Dispose()
      {
         Connection.Dispose();
      }
   }

   public class HostConnection : IDatabaseConnection
   {
      public HostConnection(SqlConnection connection) { Connection = connection; }
      public SqlConnection Connection { get; }
      /// <summary>
      /// No host transaction is ever offered to the data class.
      /// </summary>
      public SqlTransaction Transaction => null;
   }

   /// <summary>
   /// Ties the "database" collection to one TestDatabase that xUnit creates for it and disposes
   /// afterwards.
   /// </summary>
   [CollectionDefinition("database")]
   public class DatabaseCollection : ICollectionFixture<TestDatabase> { }
}
