/*
 * Holds a database call's outcome, fixed in the constructor; the host reads Exception's message
 * only when Success is false.
 */
using System;

namespace FireFormInterfaces
{
   public class DatabaseOperationResult
   {
      public DatabaseOperationResult(bool success, Exception exception, string sql)
      {
         Success = success;
         Exception = exception;
         Sql = sql;
      }

      public bool Success { get; }
      public Exception Exception { get; }
      public string Sql { get; }
   }
}
