/*
 * Contracts between the host and the plug-ins: layouts take forms as untyped object lists with
 * PrintParameters and either return a PDF stream or print directly. A data-operations class
 * receives the connection and optional encryption delegates, then runs Select, Insert, Update or
 * Delete and reports a DatabaseOperationResult.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace FireFormInterfaces
{
   public interface IPrint
   {
      Stream PrintToPDF(List<object> forms, PrintParameters parameters);
   }

   public interface IPhysicalPrint
   {
      void Print(List<object> forms, PrintParameters parameters);
   }

   /// <summary>Handed in by the host: the open connection and the transaction, if any.</summary>
   public interface IDatabaseConnection
   {
      SqlConnection Connection { get; }
      SqlTransaction Transaction { get; }
   }

   public interface IDatabaseOperations
   {
      void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt);
      void SetConnection(IDatabaseConnection connection);
      DatabaseOperationResult Select(List<object> dataItems);
      DatabaseOperationResult Insert(List<object> dataItems);
      DatabaseOperationResult Update(List<object> dataItems);
      DatabaseOperationResult Delete(List<object> dataItems);
      List<object> ExtractOperableItems(List<object> objects);
   }
}
