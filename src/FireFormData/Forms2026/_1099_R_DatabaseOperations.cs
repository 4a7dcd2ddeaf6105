/*
 * Moves records that implement IForm1099R between callers and the [Forms2026].[1099-R] table. It
 * packs them into the server table type Forms2026.1099-R_tbl and runs set-based SQL that joins or
 * selects from that parameter. Every SQL text and every packed row is built from that type's
 * column list, which is read once from the system catalog and cached, so columns the type lacks
 * are skipped throughout. SetConnection must be called before Select, Insert, Update or Delete,
 * while SetEncryptionMethods is optional and decides how PAYERS_TIN_ and RECIPIENTS_TIN_ are
 * stored. Select writes stored values back into the caller's objects, matching result rows to
 * objects by Id through a dictionary filled just before the query.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;

namespace FireFormData.Forms2026
{
   /// <summary>
   /// The attributes tag the class with the form name and year it serves, and the same schema
   /// Forms2026, table [1099-R] and table type 1099-R_tbl are written out by hand in every SQL
   /// builder below, so all of them must change together.
   /// </summary>
   [FormType("1099-R")]
   [FormYear(2026)]
   [DataOperations]
   public class _1099_R_DatabaseOperations : IDatabaseOperations
   {
      /// <summary>
      /// Connection and transaction come from SetConnection, and every command here runs on them.
      /// Methods open the connection when it is closed and leave it open, so closing it stays with
      /// the caller.
      /// </summary>
      private SqlConnection _connection = null;
      /// <summary>
      /// May be null, and then commands run without an explicit transaction. When it is set, the
      /// Insert chunks, Update, Delete, Select and the column-list query all join it, so a caller
      /// can commit or roll them back together.
      /// </summary>
      private SqlTransaction _transaction = null;
      /// <summary>
      /// These are optional string transforms for the two TIN values. With _encrypt null, values go
      /// to the plain columns, and with _decrypt null, only the plain columns are read back.
      /// </summary>
      Func<string, string> _encrypt = null;
      Func<string, string> _decrypt = null;
      
      /// <summary>
      /// Can be called before or after SetConnection, and a null argument turns that direction off.
      /// The two should be set together, because a row saved while _encrypt is set keeps its value
      /// only in the _enc column and reads back as the empty plain value unless _decrypt is set.
      /// </summary>
      public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
      {
         _encrypt = encrypt;
         _decrypt = decrypt;
      }
      
      /// <summary>
      /// Copies both references out of the wrapper at this moment, so if the wrapper later exposes
      /// another connection or transaction this instance keeps the old ones until SetConnection is
      /// called again.
      /// </summary>
      public void SetConnection(IDatabaseConnection connection)
      {
         _connection = connection.Connection;
         _transaction = connection.Transaction;
      }

      /// <summary>
      /// Maps each passed item's Id to the caller's object so ExecuteData can route every result
      /// row back to the object it came from. FillDictionary replaces it at the start of Select,
      /// Update and Delete.
      /// </summary>
      Dictionary<long, IForm1099R> _IdDataObjectDict = new Dictionary<long, IForm1099R>();
      Dictionary<Guid, IForm1099R> _ObjectIdDataObjectDict = new Dictionary<Guid, IForm1099R>();

      /// <summary>
      /// Reads stored values into the passed objects in place, and the returned result only reports
      /// success or failure. Items of other types are dropped, and objects whose Id has no stored
      /// row keep their current values.
      /// </summary>
      public DatabaseOperationResult Select(List<object> dataItems)
      {
         // Throws before any SQL is built when SetConnection has not been called, because building
         // the SQL already needs the connection for the column-list query.
         CheckConnection();

         var sql = GetSelectSql();

         // The dictionary must hold these same objects before ExecuteData runs, since result rows
         // find their objects only through it. Duplicate Ids make ToDictionary throw here, before
         // the query is sent, and that exception is not turned into a failed result.
         FillDictionary(ChangeListType(dataItems));
         // The second ChangeListType call builds a new list holding the same object references, so
         // the objects being filled are exactly those placed in the dictionary.
         return ExecuteData(ChangeListType(dataItems), sql);
      }

      /// <summary>
      /// Adds one row per item using the Id the caller set, and nothing is read back. Fewer than
      /// 1000 items go in a single command, while 1000 or more are split and each chunk is sent as
      /// its own command on the same connection and transaction.
      /// </summary>
      public DatabaseOperationResult Insert(List<object> dataItems)
      {
         CheckConnection();

         // The SQL is built once and reused for every chunk, since it depends only on the table
         // type's columns and not on the items.
         var sql = GetInsertSql();

         // Example: 999 items take the single-command branch, while exactly 1000 items take the
         // chunked branch.
         if (dataItems.Count < 1000)
         {
            // An empty list also takes this path. An empty @rows inserts nothing and still reports
            // success.
            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
         }
         else
         {
            // A ConcurrentBag only collects the per-chunk results. It keeps no order, so nothing
            // below may rely on which chunk a result came from.
            var results = new ConcurrentBag<DatabaseOperationResult>();

            // ChangeListType runs per chunk after splitting, so items of other types are dropped
            // chunk by chunk and a chunk may pack fewer rows than it held.
            var chunks = dataItems.ChunkBy(500);
            // Chunks run one after another and the loop does not stop on a failure, so later
            // chunks are still sent after an earlier one failed. Rows from chunks that succeeded
            // stay unless the caller rolls back the shared transaction.
            foreach (var chunk in chunks)
            {
               var res = ExecuteSql(ChangeListType(chunk), sql, _connection, _transaction);
               results.Add(res);
            }

            // Returns the first unsuccessful result met while enumerating the bag. Because the bag
            // has no order, when several chunks fail, which of their results comes back is not
            // fixed.
            foreach (var res in results)
            {
               if (!res.Success) return res;
            }

            // Reached only when every chunk succeeded, so whatever TryTake returns is a success.
            // If the bag were empty, TryTake would leave anyResult null and null would be
            // returned.
            results.TryTake(out DatabaseOperationResult anyResult);
            return anyResult;
         }
      }

      /// <summary>
      /// Overwrites every column present in the table type on each stored row whose Id matches an
      /// item, writing NULL where the item's property is null. Items with Ids not in the table
      /// change nothing and are not reported.
      /// </summary>
      public DatabaseOperationResult Update(List<object> dataItems)
      {
         CheckConnection();

         var sql = GetUpdateSql();

         // Duplicate Ids among the items make ToDictionary throw at this point, before the command
         // is built or sent.
         FillDictionary(ChangeListType(dataItems));
         return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
      }

      /// <summary>
      /// Removes stored rows whose Id matches an item. Only Id is used for matching, yet the packed
      /// parameter still carries every column, including TIN values passed through _encrypt when it
      /// is set.
      /// </summary>
      public DatabaseOperationResult Delete(List<object> dataItems)
      {
         CheckConnection();

         var sql = GetDeleteSql();

         // As in Update, duplicate Ids throw here instead of returning a failed result.
         FillDictionary(ChangeListType(dataItems));
         return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
      }

      /// <summary>
      /// Keeps only items whose runtime type implements IForm1099R and casts them, keeping their
      /// order. Other items are dropped silently, and a null item throws NullReferenceException
      /// from GetType.
      /// </summary>
      private List<IForm1099R> ChangeListType(List<object> objects)
      {
         var interfaceType = typeof(IForm1099R);
         return objects
            .Where(q => interfaceType.IsAssignableFrom(q.GetType()))
            .Select(q => (IForm1099R)q).ToList();
      }

      /// <summary>
      /// Applies the same filter as ChangeListType without the cast, so a caller can learn which
      /// items of a mixed list this class will act on.
      /// </summary>
      public List<object> ExtractOperableItems(List<object> objects)
      {
         var interfaceType = typeof(IForm1099R);
         return objects
            .Where(q => interfaceType.IsAssignableFrom(q.GetType())).ToList();
      }


      /// <summary>
      /// Guards the four public operations. Only _connection is checked, because a null
      /// _transaction is allowed.
      /// </summary>
      private void CheckConnection()
      {
         if (_connection == null) throw new Exception("SetConnection must be called before other methods");
      }

      private void ClearDictionaries()
      {
         _IdDataObjectDict.Clear();
      }

      /// <summary>
      /// Replaces the Id map with one built from the given items. Example: items with Ids 5 and 9
      /// give {5 → item5, 9 → item9}, while two items with Id 5 make ToDictionary throw
      /// ArgumentException.
      /// </summary>
      private void FillDictionary(List<IForm1099R> dataItems)
      {
         ClearDictionaries();

         _IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
      }

      private DatabaseOperationResult ExecuteData(List<IForm1099R> dataItems, string sql)
      {
         // Only a closed connection is opened. An open one, such as one already carrying the
         // caller's transaction, is reused, and this method never closes it.
         if (_connection.State == System.Data.ConnectionState.Closed)
         {
            _connection.Open();
         }

         using (var cmd = new SqlCommand())
         {
            // SqlClient rejects a command on a connection with a pending local transaction unless
            // the command is given that transaction, so it is attached whenever one is held.
            if (_transaction != null) cmd.Transaction = _transaction;
            cmd.Connection = _connection;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = sql;

            // Packing reads every column of the type from each item, and it passes TIN values
            // through _encrypt when that is set, even though this SELECT uses only Id from @rows.
            var rows = GetDataIntoTableValue(dataItems);
            // All items travel as one structured parameter named @rows, typed as the server type
            // Forms2026.1099-R_tbl. The DataTable's columns are bound to that type by position,
            // which is why GetDataIntoTableValue builds them in the type's own column order.
            var rowParameter = new SqlParameter("@rows", System.Data.SqlDbType.Structured);
            rowParameter.Value = rows;
            rowParameter.TypeName = "Forms2026.1099-R_tbl";
            cmd.Parameters.Add(rowParameter);

            try
            {
               using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(cmd))
               {
                  DataSet dataSet = new DataSet();
                  // The adapter reads the single result set of the SELECT into a new DataSet, so
                  // Tables[0] holds one row per stored record whose Id was passed.
                  sqlDataAdapter.Fill(dataSet);
                  DataTable dataTable = dataSet.Tables[0];

                  foreach (DataRow row in dataTable.Rows)
                  {
                     // A returned Id missing from the dictionary throws, and the catch turns that
                     // into a failed result. Objects filled from earlier rows keep their new
                     // values.
                     IForm1099R dataObject = FindDataObjectUsingDataRow(row);
                     if (dataObject == null)
                           throw new Exception("Value not found when mapping results");

                     FillObjectFromDataRow(row, dataObject);
                  }
               }

               // Success does not mean any row came back, because an empty result set still
               // reports success.
               return new DatabaseOperationResult(true, null, "");
            }
            catch (Exception ex)
            {
               return new DatabaseOperationResult(false, ex, sql);
            }
         }
      }

      /// <summary>
      /// Casts Id straight to long, so the column must come back as bigint. Any other type, or
      /// DBNull, makes the unboxing cast throw. Returns null when the Id was not among the passed
      /// items.
      /// </summary>
      private IForm1099R FindDataObjectUsingDataRow(DataRow row)
      {
         var id = (long)row["Id"];
         if (_IdDataObjectDict.ContainsKey(id))
         {
            return _IdDataObjectDict[id];
         }

         return null;
      }

      /// <summary>
      /// Copies each column listed in the table type from the row into the object, and properties
      /// whose column the type lacks keep the caller's values. Nullable reads through
      /// Field&lt;T?&gt; turn DBNull into null.
      /// </summary>
      private void FillObjectFromDataRow(DataRow row, IForm1099R dataObject)
      {
         // Uses the cached column list, so after the first call no query runs per row.
         List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-R_tbl");
         HashSet<string> columnExists = new HashSet<string>();
         foreach (var column in columns)
         {
            columnExists.Add(column);
         }

         dataObject.Id = (long)row["Id"];

         if (columnExists.Contains("VOID_")) dataObject.VOID_ = row.Field<bool?>("VOID_");
         if (columnExists.Contains("PAYERS_TIN_"))
         {
            // Example: a row saved while _encrypt was null has PAYERS_TIN_ filled, so that value
            // is used as is. A row saved with _encrypt set has an empty PAYERS_TIN_, so
            // PAYERS_TIN__enc is passed to _decrypt. The _enc column is read without a column
            // check, so the SELECT must return it, which GetSelectSql does whenever PAYERS_TIN_ is
            // in the type.
            if (_decrypt != null)
            {
               // if the regular column is filled, this record has not yet been encrypted
               if (!string.IsNullOrWhiteSpace(row.Field<string>("PAYERS_TIN_")))
                  dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
               else
                  dataObject.PAYERS_TIN_ = _decrypt(row.Field<string>("PAYERS_TIN__enc"));
            }
            else
            {
               // Without _decrypt only the plain column is read, so a row saved with _encrypt set
               // comes back with the empty string written there.
               dataObject.PAYERS_TIN_ = row.Field<string>("PAYERS_TIN_");
            }
         }
         if (columnExists.Contains("PAYERS_firstname_")) dataObject.PAYERS_firstname_ = row.Field<string>("PAYERS_firstname_");
         if (columnExists.Contains("PAYERS_lastname_")) dataObject.PAYERS_lastname_ = row.Field<string>("PAYERS_lastname_");
         if (columnExists.Contains("PAYERS_name_1_")) dataObject.PAYERS_name_1_ = row.Field<string>("PAYERS_name_1_");
         if (columnExists.Contains("PAYERS_street_address_1_")) dataObject.PAYERS_street_address_1_ = row.Field<string>("PAYERS_street_address_1_");
         if (columnExists.Contains("PAYERS_street_address_2_")) dataObject.PAYERS_street_address_2_ = row.Field<string>("PAYERS_street_address_2_");
         if (columnExists.Contains("PAYERS_city_")) dataObject.PAYERS_city_ = row.Field<string>("PAYERS_city_");
         if (columnExists.Contains("PAYERS_state_")) dataObject.PAYERS_state_ = row.Field<string>("PAYERS_state_");
         if (columnExists.Contains("PAYERS_postal_code_")) dataObject.PAYERS_postal_code_ = row.Field<string>("PAYERS_postal_code_");
         if (columnExists.Contains("PAYERS_country_")) dataObject.PAYERS_country_ = row.Field<string>("PAYERS_country_");
         if (columnExists.Contains("PAYERS_telephone_no_")) dataObject.PAYERS_telephone_no_ = row.Field<string>("PAYERS_telephone_no_");
         if (columnExists.Contains("Payers_email_")) dataObject.Payers_email_ = row.Field<string>("Payers_email_");
         if (columnExists.Contains("PAYERS_contact_name_")) dataObject.PAYERS_contact_name_ = row.Field<string>("PAYERS_contact_name_");
         if (columnExists.Contains("RECIPIENTS_TIN_"))
         {
            // Same rule as for PAYERS_TIN_ above, falling back to RECIPIENTS_TIN__enc when the
            // plain column is blank.
            if (_decrypt != null)
            {
               // if the regular column is filled, this record has not yet been encrypted
               if (!string.IsNullOrWhiteSpace(row.Field<string>("RECIPIENTS_TIN_")))
                  dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
               else
                  dataObject.RECIPIENTS_TIN_ = _decrypt(row.Field<string>("RECIPIENTS_TIN__enc"));
            }
            else
            {
               dataObject.RECIPIENTS_TIN_ = row.Field<string>("RECIPIENTS_TIN_");
            }
         }
         if (columnExists.Contains("RECIPIENTS_first_name_")) dataObject.RECIPIENTS_first_name_ = row.Field<string>("RECIPIENTS_first_name_");
         if (columnExists.Contains("RECIPIENTS_middle_")) dataObject.RECIPIENTS_middle_ = row.Field<string>("RECIPIENTS_middle_");
         if (columnExists.Contains("RECIPIENTS_last_name_")) dataObject.RECIPIENTS_last_name_ = row.Field<string>("RECIPIENTS_last_name_");
         if (columnExists.Contains("RECIPIENTS_suffix_")) dataObject.RECIPIENTS_suffix_ = row.Field<string>("RECIPIENTS_suffix_");
         if (columnExists.Contains("RECIPIENTS_businessname_")) dataObject.RECIPIENTS_businessname_ = row.Field<string>("RECIPIENTS_businessname_");
         if (columnExists.Contains("RECIPIENTS_street_address_1_")) dataObject.RECIPIENTS_street_address_1_ = row.Field<string>("RECIPIENTS_street_address_1_");
         if (columnExists.Contains("RECIPIENTS_street_address_2_")) dataObject.RECIPIENTS_street_address_2_ = row.Field<string>("RECIPIENTS_street_address_2_");
         if (columnExists.Contains("RECIPIENTS_city_")) dataObject.RECIPIENTS_city_ = row.Field<string>("RECIPIENTS_city_");
         if (columnExists.Contains("RECIPIENTS_state_")) dataObject.RECIPIENTS_state_ = row.Field<string>("RECIPIENTS_state_");
         if (columnExists.Contains("RECIPIENTS_country_")) dataObject.RECIPIENTS_country_ = row.Field<string>("RECIPIENTS_country_");
         if (columnExists.Contains("RECIPIENTS_ZIP_")) dataObject.RECIPIENTS_ZIP_ = row.Field<string>("RECIPIENTS_ZIP_");
         if (columnExists.Contains("Recipient_phone_")) dataObject.Recipient_phone_ = row.Field<string>("Recipient_phone_");
         if (columnExists.Contains("Recipient_email_")) dataObject.Recipient_email_ = row.Field<string>("Recipient_email_");
         // Amounts are read as decimal?, so these columns must arrive as decimal (SQL decimal or
         // money). A float column would make Field<decimal?> throw InvalidCastException.
         if (columnExists.Contains("Gross_distribution_")) dataObject.Gross_distribution_ = row.Field<decimal?>("Gross_distribution_");
         if (columnExists.Contains("Taxable_amount_")) dataObject.Taxable_amount_ = row.Field<decimal?>("Taxable_amount_");
         if (columnExists.Contains("Taxable_amount_notDetermined_")) dataObject.Taxable_amount_notDetermined_ = row.Field<bool?>("Taxable_amount_notDetermined_");
         if (columnExists.Contains("Total_distribution_")) dataObject.Total_distribution_ = row.Field<bool?>("Total_distribution_");
         if (columnExists.Contains("Capital_gain_")) dataObject.Capital_gain_ = row.Field<decimal?>("Capital_gain_");
         if (columnExists.Contains("Federal_income_")) dataObject.Federal_income_ = row.Field<decimal?>("Federal_income_");
         if (columnExists.Contains("Employee_contributions_")) dataObject.Employee_contributions_ = row.Field<decimal?>("Employee_contributions_");
         if (columnExists.Contains("Net_unrealized_appreciation_")) dataObject.Net_unrealized_appreciation_ = row.Field<decimal?>("Net_unrealized_appreciation_");
         if (columnExists.Contains("Distribution_codes1_")) dataObject.Distribution_codes1_ = row.Field<string>("Distribution_codes1_");
         if (columnExists.Contains("IRA_SEP_Simple_")) dataObject.IRA_SEP_Simple_ = row.Field<bool?>("IRA_SEP_Simple_");
         if (columnExists.Contains("Trump_account_")) dataObject.Trump_account_ = row.Field<bool?>("Trump_account_");
         if (columnExists.Contains("Earnings_on_excess_contrib_")) dataObject.Earnings_on_excess_contrib_ = row.Field<decimal?>("Earnings_on_excess_contrib_");
         if (columnExists.Contains("Other_")) dataObject.Other_ = row.Field<decimal?>("Other_");
         // Percentages and _1styear_desig_RothContrib_ are read as int?, so those columns must
         // arrive as int.
         if (columnExists.Contains("Other_percentage_")) dataObject.Other_percentage_ = row.Field<int?>("Other_percentage_");
         if (columnExists.Contains("Percentage_of_distribution_")) dataObject.Percentage_of_distribution_ = row.Field<int?>("Percentage_of_distribution_");
         if (columnExists.Contains("Total_employee_contributions_")) dataObject.Total_employee_contributions_ = row.Field<decimal?>("Total_employee_contributions_");
         if (columnExists.Contains("Amt_allocable_IRR_")) dataObject.Amt_allocable_IRR_ = row.Field<decimal?>("Amt_allocable_IRR_");
         if (columnExists.Contains("_1styear_desig_RothContrib_")) dataObject._1styear_desig_RothContrib_ = row.Field<int?>("_1styear_desig_RothContrib_");
         if (columnExists.Contains("FATCA_filiing_requirement_")) dataObject.FATCA_filiing_requirement_ = row.Field<bool?>("FATCA_filiing_requirement_");
         // Read as DateTime?; SQL date, datetime and datetime2 all arrive as DateTime through
         // SqlClient.
         if (columnExists.Contains("Date_of_PMT_")) dataObject.Date_of_PMT_ = row.Field<DateTime?>("Date_of_PMT_");
         if (columnExists.Contains("State_filing_a_")) dataObject.State_filing_a_ = row.Field<bool?>("State_filing_a_");
         if (columnExists.Contains("State_tax_withheld_a_")) dataObject.State_tax_withheld_a_ = row.Field<decimal?>("State_tax_withheld_a_");
         if (columnExists.Contains("StatePayers_state_a1_")) dataObject.StatePayers_state_a1_ = row.Field<string>("StatePayers_state_a1_");
         if (columnExists.Contains("State_No_a_")) dataObject.State_No_a_ = row.Field<string>("State_No_a_");
         if (columnExists.Contains("State_distribution_a_")) dataObject.State_distribution_a_ = row.Field<decimal?>("State_distribution_a_");
         if (columnExists.Contains("State_filing_b_")) dataObject.State_filing_b_ = row.Field<bool?>("State_filing_b_");
         if (columnExists.Contains("State_tax_withheld_b_")) dataObject.State_tax_withheld_b_ = row.Field<decimal?>("State_tax_withheld_b_");
         if (columnExists.Contains("StatePayers_state_b1_")) dataObject.StatePayers_state_b1_ = row.Field<string>("StatePayers_state_b1_");
         if (columnExists.Contains("State_No_b_")) dataObject.State_No_b_ = row.Field<string>("State_No_b_");
         if (columnExists.Contains("State_distribution_b_")) dataObject.State_distribution_b_ = row.Field<decimal?>("State_distribution_b_");
         if (columnExists.Contains("Local_tax_withheld_a_")) dataObject.Local_tax_withheld_a_ = row.Field<decimal?>("Local_tax_withheld_a_");
         if (columnExists.Contains("name_of_locality_a_")) dataObject.name_of_locality_a_ = row.Field<string>("name_of_locality_a_");
         if (columnExists.Contains("local_distribution_a_")) dataObject.local_distribution_a_ = row.Field<decimal?>("local_distribution_a_");
         if (columnExists.Contains("Local_tax_withheld_b_")) dataObject.Local_tax_withheld_b_ = row.Field<decimal?>("Local_tax_withheld_b_");
         if (columnExists.Contains("name_of_locality_b_")) dataObject.name_of_locality_b_ = row.Field<string>("name_of_locality_b_");
         if (columnExists.Contains("local_distribution_b_")) dataObject.local_distribution_b_ = row.Field<decimal?>("local_distribution_b_");
         if (columnExists.Contains("Account_number_")) dataObject.Account_number_ = row.Field<string>("Account_number_");
         if (columnExists.Contains("CORRECTED_")) dataObject.CORRECTED_ = row.Field<bool?>("CORRECTED_");
      }

      private DatabaseOperationResult ExecuteSql(List<IForm1099R> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
      {
         if (connection.State == System.Data.ConnectionState.Closed)
         {
            connection.Open();
         }

         using (var cmd = new SqlCommand())
         {
            if (transaction != null) cmd.Transaction = transaction;
            cmd.Connection = connection;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = sql;

            // Packing happens before the try. A failure in the column-list query, in _encrypt, or
            // from a type that lacks an _enc column therefore propagates as an exception instead
            // of a failed result.
            var rows = GetDataIntoTableValue(dataItems);
            var rowParameter = new SqlParameter("@rows", System.Data.SqlDbType.Structured);
            rowParameter.Value = rows;
            rowParameter.TypeName = "Forms2026.1099-R_tbl";
            cmd.Parameters.Add(rowParameter);

            try
            {
               // SQL errors raised here come back in the failed result together with the SQL text,
               // which helps show which generated statement failed.
               cmd.ExecuteNonQuery();

               return new DatabaseOperationResult(true, null, "");
            }
            catch (Exception ex)
            {
               return new DatabaseOperationResult(false, ex, sql);
            }
         }
      }

      /// <summary>
      /// Builds one DataTable row per item, with one column for every column of the table type in
      /// the type's order, because structured parameters are bound by position. A column of the
      /// type that no branch below fills stays DBNull in every row.
      /// </summary>
      private DataTable GetDataIntoTableValue(List<IForm1099R> dataItems)
      {
         DataTable table = new DataTable();

         List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-R_tbl");
         HashSet<string> columnExists = new HashSet<string>();

         foreach (var column in columns)
         {
            // Columns are added as object columns, so each cell keeps the value assigned below
            // (amount, flag, date) as it is, not as text in the current culture, and a null
            // still becomes DBNull. The server converts them to the type's declared column types
            // when the parameter is sent.
            table.Columns.Add(column, typeof(object));
            columnExists.Add(column);
         }

         foreach (var data in dataItems)
         {
            DataRow row = table.NewRow();
            // Id is always set, so the table type must have a column named Id or this assignment
            // throws.
            row["Id"] = data.Id;
            if (columnExists.Contains("Distribution_codes1_")) row["Distribution_codes1_"] = data.Distribution_codes1_;
            if (columnExists.Contains("RECIPIENTS_last_name_")) row["RECIPIENTS_last_name_"] = data.RECIPIENTS_last_name_;
            // Only RECIPIENTS_TIN_ is checked against the type, yet RECIPIENTS_TIN__enc is always
            // written beside it, so the type must also have the _enc column or the assignment
            // throws. Example: with _encrypt set and value V the row holds an empty plain value
            // and _encrypt(V); without it, V and an empty _enc value.
            if (columnExists.Contains("RECIPIENTS_TIN_"))
            {
               if (_encrypt != null)
               {
                  row["RECIPIENTS_TIN_"] = string.Empty;
                  row["RECIPIENTS_TIN__enc"] = _encrypt(data.RECIPIENTS_TIN_);
               }
               else
               {
                  row["RECIPIENTS_TIN_"] = data.RECIPIENTS_TIN_;
                  row["RECIPIENTS_TIN__enc"] = string.Empty;
               }
            }
            // Same pairing for PAYERS_TIN_ and PAYERS_TIN__enc, with the same need for the _enc
            // column in the type.
            if (columnExists.Contains("PAYERS_TIN_"))
            {
               if (_encrypt != null)
               {
                  row["PAYERS_TIN_"] = string.Empty;
                  row["PAYERS_TIN__enc"] = _encrypt(data.PAYERS_TIN_);
               }
               else
               {
                  row["PAYERS_TIN_"] = data.PAYERS_TIN_;
                  row["PAYERS_TIN__enc"] = string.Empty;
               }
            }
            // Nullable value properties are tested so that null becomes DBNull.Value explicitly. A
            // non-null value is stored boxed as its underlying type, for example true rather than
            // a bool?.
            if (columnExists.Contains("Total_distribution_"))
            {
               if (data.Total_distribution_ != null) row["Total_distribution_"] = data.Total_distribution_;
               else row["Total_distribution_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Taxable_amount_notDetermined_")) row["Taxable_amount_notDetermined_"] = data.Taxable_amount_notDetermined_;
            if (columnExists.Contains("PAYERS_postal_code_")) row["PAYERS_postal_code_"] = data.PAYERS_postal_code_;
            if (columnExists.Contains("PAYERS_country_")) row["PAYERS_country_"] = data.PAYERS_country_;
            // Taxable_amount_ and Gross_distribution_ are assigned directly without the null test,
            // so a null value relies on the DataRow's own null handling described above.
            if (columnExists.Contains("Taxable_amount_")) row["Taxable_amount_"] = data.Taxable_amount_;
            if (columnExists.Contains("PAYERS_city_")) row["PAYERS_city_"] = data.PAYERS_city_;
            if (columnExists.Contains("PAYERS_street_address_2_")) row["PAYERS_street_address_2_"] = data.PAYERS_street_address_2_;
            if (columnExists.Contains("PAYERS_name_1_")) row["PAYERS_name_1_"] = data.PAYERS_name_1_;
            if (columnExists.Contains("CORRECTED_"))
            {
               if (data.CORRECTED_ != null) row["CORRECTED_"] = data.CORRECTED_;
               else row["CORRECTED_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("VOID_"))
            {
               if (data.VOID_ != null) row["VOID_"] = data.VOID_;
               else row["VOID_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Recipient_phone_")) row["Recipient_phone_"] = data.Recipient_phone_;
            if (columnExists.Contains("Payers_email_")) row["Payers_email_"] = data.Payers_email_;
            if (columnExists.Contains("Recipient_email_")) row["Recipient_email_"] = data.Recipient_email_;
            if (columnExists.Contains("State_filing_b_"))
            {
               if (data.State_filing_b_ != null) row["State_filing_b_"] = data.State_filing_b_;
               else row["State_filing_b_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("State_filing_a_"))
            {
               if (data.State_filing_a_ != null) row["State_filing_a_"] = data.State_filing_a_;
               else row["State_filing_a_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Date_of_PMT_"))
            {
               if (data.Date_of_PMT_ != null) row["Date_of_PMT_"] = data.Date_of_PMT_;
               else row["Date_of_PMT_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("PAYERS_telephone_no_")) row["PAYERS_telephone_no_"] = data.PAYERS_telephone_no_;
            if (columnExists.Contains("PAYERS_state_")) row["PAYERS_state_"] = data.PAYERS_state_;
            if (columnExists.Contains("PAYERS_street_address_1_")) row["PAYERS_street_address_1_"] = data.PAYERS_street_address_1_;
            if (columnExists.Contains("local_distribution_b_"))
            {
               if (data.local_distribution_b_ != null) row["local_distribution_b_"] = data.local_distribution_b_;
               else row["local_distribution_b_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("local_distribution_a_"))
            {
               if (data.local_distribution_a_ != null) row["local_distribution_a_"] = data.local_distribution_a_;
               else row["local_distribution_a_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("name_of_locality_b_")) row["name_of_locality_b_"] = data.name_of_locality_b_;
            if (columnExists.Contains("name_of_locality_a_")) row["name_of_locality_a_"] = data.name_of_locality_a_;
            if (columnExists.Contains("Local_tax_withheld_b_"))
            {
               if (data.Local_tax_withheld_b_ != null) row["Local_tax_withheld_b_"] = data.Local_tax_withheld_b_;
               else row["Local_tax_withheld_b_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Local_tax_withheld_a_"))
            {
               if (data.Local_tax_withheld_a_ != null) row["Local_tax_withheld_a_"] = data.Local_tax_withheld_a_;
               else row["Local_tax_withheld_a_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("State_distribution_b_"))
            {
               if (data.State_distribution_b_ != null) row["State_distribution_b_"] = data.State_distribution_b_;
               else row["State_distribution_b_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("State_No_b_")) row["State_No_b_"] = data.State_No_b_;
            if (columnExists.Contains("StatePayers_state_b1_")) row["StatePayers_state_b1_"] = data.StatePayers_state_b1_;
            if (columnExists.Contains("StatePayers_state_a1_")) row["StatePayers_state_a1_"] = data.StatePayers_state_a1_;
            if (columnExists.Contains("State_tax_withheld_b_"))
            {
               if (data.State_tax_withheld_b_ != null) row["State_tax_withheld_b_"] = data.State_tax_withheld_b_;
               else row["State_tax_withheld_b_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("State_distribution_a_"))
            {
               if (data.State_distribution_a_ != null) row["State_distribution_a_"] = data.State_distribution_a_;
               else row["State_distribution_a_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Total_employee_contributions_"))
            {
               if (data.Total_employee_contributions_ != null) row["Total_employee_contributions_"] = data.Total_employee_contributions_;
               else row["Total_employee_contributions_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Net_unrealized_appreciation_"))
            {
               if (data.Net_unrealized_appreciation_ != null) row["Net_unrealized_appreciation_"] = data.Net_unrealized_appreciation_;
               else row["Net_unrealized_appreciation_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Employee_contributions_"))
            {
               if (data.Employee_contributions_ != null) row["Employee_contributions_"] = data.Employee_contributions_;
               else row["Employee_contributions_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Federal_income_"))
            {
               if (data.Federal_income_ != null) row["Federal_income_"] = data.Federal_income_;
               else row["Federal_income_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Capital_gain_"))
            {
               if (data.Capital_gain_ != null) row["Capital_gain_"] = data.Capital_gain_;
               else row["Capital_gain_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Account_number_")) row["Account_number_"] = data.Account_number_;
            if (columnExists.Contains("Amt_allocable_IRR_"))
            {
               if (data.Amt_allocable_IRR_ != null) row["Amt_allocable_IRR_"] = data.Amt_allocable_IRR_;
               else row["Amt_allocable_IRR_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("FATCA_filiing_requirement_"))
            {
               if (data.FATCA_filiing_requirement_ != null) row["FATCA_filiing_requirement_"] = data.FATCA_filiing_requirement_;
               else row["FATCA_filiing_requirement_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("_1styear_desig_RothContrib_"))
            {
               if (data._1styear_desig_RothContrib_ != null) row["_1styear_desig_RothContrib_"] = data._1styear_desig_RothContrib_;
               else row["_1styear_desig_RothContrib_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("State_No_a_")) row["State_No_a_"] = data.State_No_a_;
            if (columnExists.Contains("State_tax_withheld_a_"))
            {
               if (data.State_tax_withheld_a_ != null) row["State_tax_withheld_a_"] = data.State_tax_withheld_a_;
               else row["State_tax_withheld_a_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Percentage_of_distribution_"))
            {
               if (data.Percentage_of_distribution_ != null) row["Percentage_of_distribution_"] = data.Percentage_of_distribution_;
               else row["Percentage_of_distribution_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("RECIPIENTS_ZIP_")) row["RECIPIENTS_ZIP_"] = data.RECIPIENTS_ZIP_;
            if (columnExists.Contains("RECIPIENTS_country_")) row["RECIPIENTS_country_"] = data.RECIPIENTS_country_;
            if (columnExists.Contains("RECIPIENTS_state_")) row["RECIPIENTS_state_"] = data.RECIPIENTS_state_;
            if (columnExists.Contains("RECIPIENTS_city_")) row["RECIPIENTS_city_"] = data.RECIPIENTS_city_;
            if (columnExists.Contains("Gross_distribution_")) row["Gross_distribution_"] = data.Gross_distribution_;
            if (columnExists.Contains("Other_percentage_"))
            {
               if (data.Other_percentage_ != null) row["Other_percentage_"] = data.Other_percentage_;
               else row["Other_percentage_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Other_"))
            {
               if (data.Other_ != null) row["Other_"] = data.Other_;
               else row["Other_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("RECIPIENTS_street_address_2_")) row["RECIPIENTS_street_address_2_"] = data.RECIPIENTS_street_address_2_;
            if (columnExists.Contains("RECIPIENTS_street_address_1_")) row["RECIPIENTS_street_address_1_"] = data.RECIPIENTS_street_address_1_;
            if (columnExists.Contains("RECIPIENTS_first_name_")) row["RECIPIENTS_first_name_"] = data.RECIPIENTS_first_name_;
            if (columnExists.Contains("IRA_SEP_Simple_"))
            {
               if (data.IRA_SEP_Simple_ != null) row["IRA_SEP_Simple_"] = data.IRA_SEP_Simple_;
               else row["IRA_SEP_Simple_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Earnings_on_excess_contrib_"))
            {
               if (data.Earnings_on_excess_contrib_ != null) row["Earnings_on_excess_contrib_"] = data.Earnings_on_excess_contrib_;
               else row["Earnings_on_excess_contrib_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("Trump_account_"))
            {
               if (data.Trump_account_ != null) row["Trump_account_"] = data.Trump_account_;
               else row["Trump_account_"] = System.DBNull.Value;
            }
            if (columnExists.Contains("PAYERS_contact_name_")) row["PAYERS_contact_name_"] = data.PAYERS_contact_name_;
            if (columnExists.Contains("RECIPIENTS_suffix_")) row["RECIPIENTS_suffix_"] = data.RECIPIENTS_suffix_;
            if (columnExists.Contains("RECIPIENTS_middle_")) row["RECIPIENTS_middle_"] = data.RECIPIENTS_middle_;
            if (columnExists.Contains("RECIPIENTS_businessname_")) row["RECIPIENTS_businessname_"] = data.RECIPIENTS_businessname_;
            if (columnExists.Contains("PAYERS_lastname_")) row["PAYERS_lastname_"] = data.PAYERS_lastname_;
            if (columnExists.Contains("PAYERS_firstname_")) row["PAYERS_firstname_"] = data.PAYERS_firstname_;

            // Rows are added in item order. An empty item list yields a table with columns and no
            // rows, which the SQL sees as an empty @rows.
            table.Rows.Add(row);
         }

         return table;
      }

      private string GetInsertSql()
      {
         List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-R_tbl");
         HashSet<string> columnExists = new HashSet<string>();
         foreach (var column in columns)
         {
            columnExists.Add(column);
         }

         string initSql = "INSERT INTO [Forms2026].[1099-R] (";
         string secondSql = ") SELECT ";

         initSql += "[Id], ";
         secondSql += "[Id], ";
         if (columnExists.Contains("Distribution_codes1_"))
         {
            initSql += "[Distribution_codes1_], ";
            secondSql += "[Distribution_codes1_], ";
         }
         if (columnExists.Contains("RECIPIENTS_last_name_"))
         {
            initSql += "[RECIPIENTS_last_name_], ";
            secondSql += "[RECIPIENTS_last_name_], ";
         }
         // The _enc column is added next to the plain one, so both the table and the table type
         // must carry it whenever RECIPIENTS_TIN_ is present.
         if (columnExists.Contains("RECIPIENTS_TIN_"))
         {
            initSql += "[RECIPIENTS_TIN_], ";
            secondSql += "[RECIPIENTS_TIN_], ";
            initSql += "[RECIPIENTS_TIN__enc], ";
            secondSql += "[RECIPIENTS_TIN__enc], ";
         }
         if (columnExists.Contains("PAYERS_TIN_"))
         {
            initSql += "[PAYERS_TIN_], ";
            secondSql += "[PAYERS_TIN_], ";
            initSql += "[PAYERS_TIN__enc], ";
            secondSql += "[PAYERS_TIN__enc], ";
         }
         if (columnExists.Contains("Total_distribution_"))
         {
            initSql += "[Total_distribution_], ";
            secondSql += "[Total_distribution_], ";
         }
         if (columnExists.Contains("Taxable_amount_notDetermined_"))
         {
            initSql += "[Taxable_amount_notDetermined_], ";
            secondSql += "[Taxable_amount_notDetermined_], ";
         }
         if (columnExists.Contains("PAYERS_postal_code_"))
         {
            initSql += "[PAYERS_postal_code_], ";
            secondSql += "[PAYERS_postal_code_], ";
         }
         if (columnExists.Contains("PAYERS_country_"))
         {
            initSql += "[PAYERS_country_], ";
            secondSql += "[PAYERS_country_], ";
         }
         if (columnExists.Contains("Taxable_amount_"))
         {
            initSql += "[Taxable_amount_], ";
            secondSql += "[Taxable_amount_], ";
         }
         if (columnExists.Contains("PAYERS_city_"))
         {
            initSql += "[PAYERS_city_], ";
            secondSql += "[PAYERS_city_], ";
         }
         if (columnExists.Contains("PAYERS_street_address_2_"))
         {
            initSql += "[PAYERS_street_address_2_], ";
            secondSql += "[PAYERS_street_address_2_], ";
         }
         if (columnExists.Contains("PAYERS_name_1_"))
         {
            initSql += "[PAYERS_name_1_], ";
            secondSql += "[PAYERS_name_1_], ";
         }
         if (columnExists.Contains("CORRECTED_"))
         {
            initSql += "[CORRECTED_], ";
            secondSql += "[CORRECTED_], ";
         }
         if (columnExists.Contains("VOID_"))
         {
            initSql += "[VOID_], ";
            secondSql += "[VOID_], ";
         }
         if (columnExists.Contains("Recipient_phone_"))
         {
            initSql += "[Recipient_phone_], ";
            secondSql += "[Recipient_phone_], ";
         }
         if (columnExists.Contains("Payers_email_"))
         {
            initSql += "[Payers_email_], ";
            secondSql += "[Payers_email_], ";
         }
         if (columnExists.Contains("Recipient_email_"))
         {
            initSql += "[Recipient_email_], ";
            secondSql += "[Recipient_email_], ";
         }
         if (columnExists.Contains("State_filing_b_"))
         {
            initSql += "[State_filing_b_], ";
            secondSql += "[State_filing_b_], ";
         }
         if (columnExists.Contains("State_filing_a_"))
         {
            initSql += "[State_filing_a_], ";
            secondSql += "[State_filing_a_], ";
         }
         if (columnExists.Contains("Date_of_PMT_"))
         {
            initSql += "[Date_of_PMT_], ";
            secondSql += "[Date_of_PMT_], ";
         }
         if (columnExists.Contains("PAYERS_telephone_no_"))
         {
            initSql += "[PAYERS_telephone_no_], ";
            secondSql += "[PAYERS_telephone_no_], ";
         }
         if (columnExists.Contains("PAYERS_state_"))
         {
            initSql += "[PAYERS_state_], ";
            secondSql += "[PAYERS_state_], ";
         }
         if (columnExists.Contains("PAYERS_street_address_1_"))
         {
            initSql += "[PAYERS_street_address_1_], ";
            secondSql += "[PAYERS_street_address_1_], ";
         }
         if (columnExists.Contains("local_distribution_b_"))
         {
            initSql += "[local_distribution_b_], ";
            secondSql += "[local_distribution_b_], ";
         }
         if (columnExists.Contains("local_distribution_a_"))
         {
            initSql += "[local_distribution_a_], ";
            secondSql += "[local_distribution_a_], ";
         }
         if (columnExists.Contains("name_of_locality_b_"))
         {
            initSql += "[name_of_locality_b_], ";
            secondSql += "[name_of_locality_b_], ";
         }
         if (columnExists.Contains("name_of_locality_a_"))
         {
            initSql += "[name_of_locality_a_], ";
            secondSql += "[name_of_locality_a_], ";
         }
         if (columnExists.Contains("Local_tax_withheld_b_"))
         {
            initSql += "[Local_tax_withheld_b_], ";
            secondSql += "[Local_tax_withheld_b_], ";
         }
         if (columnExists.Contains("Local_tax_withheld_a_"))
         {
            initSql += "[Local_tax_withheld_a_], ";
            secondSql += "[Local_tax_withheld_a_], ";
         }
         if (columnExists.Contains("State_distribution_b_"))
         {
            initSql += "[State_distribution_b_], ";
            secondSql += "[State_distribution_b_], ";
         }
         if (columnExists.Contains("State_No_b_"))
         {
            initSql += "[State_No_b_], ";
            secondSql += "[State_No_b_], ";
         }
         if (columnExists.Contains("StatePayers_state_b1_"))
         {
            initSql += "[StatePayers_state_b1_], ";
            secondSql += "[StatePayers_state_b1_], ";
         }
         if (columnExists.Contains("StatePayers_state_a1_"))
         {
            initSql += "[StatePayers_state_a1_], ";
            secondSql += "[StatePayers_state_a1_], ";
         }
         if (columnExists.Contains("State_tax_withheld_b_"))
         {
            initSql += "[State_tax_withheld_b_], ";
            secondSql += "[State_tax_withheld_b_], ";
         }
         if (columnExists.Contains("State_distribution_a_"))
         {
            initSql += "[State_distribution_a_], ";
            secondSql += "[State_distribution_a_], ";
         }
         if (columnExists.Contains("Total_employee_contributions_"))
         {
            initSql += "[Total_employee_contributions_], ";
            secondSql += "[Total_employee_contributions_], ";
         }
         if (columnExists.Contains("Net_unrealized_appreciation_"))
         {
            initSql += "[Net_unrealized_appreciation_], ";
            secondSql += "[Net_unrealized_appreciation_], ";
         }
         if (columnExists.Contains("Employee_contributions_"))
         {
            initSql += "[Employee_contributions_], ";
            secondSql += "[Employee_contributions_], ";
         }
         if (columnExists.Contains("Federal_income_"))
         {
            initSql += "[Federal_income_], ";
            secondSql += "[Federal_income_], ";
         }
         if (columnExists.Contains("Capital_gain_"))
         {
            initSql += "[Capital_gain_], ";
            secondSql += "[Capital_gain_], ";
         }
         if (columnExists.Contains("Account_number_"))
         {
            initSql += "[Account_number_], ";
            secondSql += "[Account_number_], ";
         }
         if (columnExists.Contains("Amt_allocable_IRR_"))
         {
            initSql += "[Amt_allocable_IRR_], ";
            secondSql += "[Amt_allocable_IRR_], ";
         }
         if (columnExists.Contains("FATCA_filiing_requirement_"))
         {
            initSql += "[FATCA_filiing_requirement_], ";
            secondSql += "[FATCA_filiing_requirement_], ";
         }
         if (columnExists.Contains("_1styear_desig_RothContrib_"))
         {
            initSql += "[_1styear_desig_RothContrib_], ";
            secondSql += "[_1styear_desig_RothContrib_], ";
         }
         if (columnExists.Contains("State_No_a_"))
         {
            initSql += "[State_No_a_], ";
            secondSql += "[State_No_a_], ";
         }
         if (columnExists.Contains("State_tax_withheld_a_"))
         {
            initSql += "[State_tax_withheld_a_], ";
            secondSql += "[State_tax_withheld_a_], ";
         }
         if (columnExists.Contains("Percentage_of_distribution_"))
         {
            initSql += "[Percentage_of_distribution_], ";
            secondSql += "[Percentage_of_distribution_], ";
         }
         if (columnExists.Contains("RECIPIENTS_ZIP_"))
         {
            initSql += "[RECIPIENTS_ZIP_], ";
            secondSql += "[RECIPIENTS_ZIP_], ";
         }
         if (columnExists.Contains("RECIPIENTS_country_"))
         {
            initSql += "[RECIPIENTS_country_], ";
            secondSql += "[RECIPIENTS_country_], ";
         }
         if (columnExists.Contains("RECIPIENTS_state_"))
         {
            initSql += "[RECIPIENTS_state_], ";
            secondSql += "[RECIPIENTS_state_], ";
         }
         if (columnExists.Contains("RECIPIENTS_city_"))
         {
            initSql += "[RECIPIENTS_city_], ";
            secondSql += "[RECIPIENTS_city_], ";
         }
         if (columnExists.Contains("Gross_distribution_"))
         {
            initSql += "[Gross_distribution_], ";
            secondSql += "[Gross_distribution_], ";
         }
         if (columnExists.Contains("Other_percentage_"))
         {
            initSql += "[Other_percentage_], ";
            secondSql += "[Other_percentage_], ";
         }
         if (columnExists.Contains("Other_"))
         {
            initSql += "[Other_], ";
            secondSql += "[Other_], ";
         }
         if (columnExists.Contains("RECIPIENTS_street_address_2_"))
         {
            initSql += "[RECIPIENTS_street_address_2_], ";
            secondSql += "[RECIPIENTS_street_address_2_], ";
         }
         if (columnExists.Contains("RECIPIENTS_street_address_1_"))
         {
            initSql += "[RECIPIENTS_street_address_1_], ";
            secondSql += "[RECIPIENTS_street_address_1_], ";
         }
         if (columnExists.Contains("RECIPIENTS_first_name_"))
         {
            initSql += "[RECIPIENTS_first_name_], ";
            secondSql += "[RECIPIENTS_first_name_], ";
         }
         if (columnExists.Contains("IRA_SEP_Simple_"))
         {
            initSql += "[IRA_SEP_Simple_], ";
            secondSql += "[IRA_SEP_Simple_], ";
         }
         if (columnExists.Contains("Earnings_on_excess_contrib_"))
         {
            initSql += "[Earnings_on_excess_contrib_], ";
            secondSql += "[Earnings_on_excess_contrib_], ";
         }
         if (columnExists.Contains("Trump_account_"))
         {
            initSql += "[Trump_account_], ";
            secondSql += "[Trump_account_], ";
         }
         if (columnExists.Contains("PAYERS_contact_name_"))
         {
            initSql += "[PAYERS_contact_name_], ";
            secondSql += "[PAYERS_contact_name_], ";
         }
         if (columnExists.Contains("RECIPIENTS_suffix_"))
         {
            initSql += "[RECIPIENTS_suffix_], ";
            secondSql += "[RECIPIENTS_suffix_], ";
         }
         if (columnExists.Contains("RECIPIENTS_middle_"))
         {
            initSql += "[RECIPIENTS_middle_], ";
            secondSql += "[RECIPIENTS_middle_], ";
         }
         if (columnExists.Contains("RECIPIENTS_businessname_"))
         {
            initSql += "[RECIPIENTS_businessname_], ";
            secondSql += "[RECIPIENTS_businessname_], ";
         }
         if (columnExists.Contains("PAYERS_lastname_"))
         {
            initSql += "[PAYERS_lastname_], ";
            secondSql += "[PAYERS_lastname_], ";
         }
         if (columnExists.Contains("PAYERS_firstname_"))
         {
            initSql += "[PAYERS_firstname_], ";
            secondSql += "[PAYERS_firstname_], ";
         }

         // Each fragment ends with a comma and space, and dropping the last two characters removes
         // the final separator. Id is always appended, so both strings always have one to trim.
         initSql = initSql.Substring(0, initSql.Length - 2);
         secondSql = secondSql.Substring(0, secondSql.Length - 2);

         return initSql + secondSql + " FROM @rows";
      }

      private string GetUpdateSql()
      {
         List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-R_tbl");
         HashSet<string> columnExists = new HashSet<string>();
         foreach (var column in columns)
         {
            columnExists.Add(column);
         }

         string initSql = "UPDATE a SET ";
         string secondSql = " FROM [Forms2026].[1099-R] a INNER JOIN @rows b ";
         string whereSql = "ON a.[Id] = b.Id";

         if (columnExists.Contains("Distribution_codes1_")) initSql += "a.[Distribution_codes1_] = b.[Distribution_codes1_], ";
         if (columnExists.Contains("RECIPIENTS_last_name_")) initSql += "a.[RECIPIENTS_last_name_] = b.[RECIPIENTS_last_name_], ";
         // Both TIN columns are written together, so saving after encryption is switched on or off
         // replaces the whole pair: one side becomes empty and the other holds the new value.
         if (columnExists.Contains("RECIPIENTS_TIN_"))
         {
            initSql += "a.[RECIPIENTS_TIN_] = b.[RECIPIENTS_TIN_], ";
            initSql += "a.[RECIPIENTS_TIN__enc] = b.[RECIPIENTS_TIN__enc], ";
         }
         if (columnExists.Contains("PAYERS_TIN_"))
         {
            initSql += "a.[PAYERS_TIN_] = b.[PAYERS_TIN_], ";
            initSql += "a.[PAYERS_TIN__enc] = b.[PAYERS_TIN__enc], ";
         }
         if (columnExists.Contains("Total_distribution_")) initSql += "a.[Total_distribution_] = b.[Total_distribution_], ";
         if (columnExists.Contains("Taxable_amount_notDetermined_")) initSql += "a.[Taxable_amount_notDetermined_] = b.[Taxable_amount_notDetermined_], ";
         if (columnExists.Contains("PAYERS_postal_code_")) initSql += "a.[PAYERS_postal_code_] = b.[PAYERS_postal_code_], ";
         if (columnExists.Contains("PAYERS_country_")) initSql += "a.[PAYERS_country_] = b.[PAYERS_country_], ";
         if (columnExists.Contains("Taxable_amount_")) initSql += "a.[Taxable_amount_] = b.[Taxable_amount_], ";
         if (columnExists.Contains("PAYERS_city_")) initSql += "a.[PAYERS_city_] = b.[PAYERS_city_], ";
         if (columnExists.Contains("PAYERS_street_address_2_")) initSql += "a.[PAYERS_street_address_2_] = b.[PAYERS_street_address_2_], ";
         if (columnExists.Contains("PAYERS_name_1_")) initSql += "a.[PAYERS_name_1_] = b.[PAYERS_name_1_], ";
         if (columnExists.Contains("CORRECTED_")) initSql += "a.[CORRECTED_] = b.[CORRECTED_], ";
         if (columnExists.Contains("VOID_")) initSql += "a.[VOID_] = b.[VOID_], ";
         if (columnExists.Contains("Recipient_phone_")) initSql += "a.[Recipient_phone_] = b.[Recipient_phone_], ";
         if (columnExists.Contains("Payers_email_")) initSql += "a.[Payers_email_] = b.[Payers_email_], ";
         if (columnExists.Contains("Recipient_email_")) initSql += "a.[Recipient_email_] = b.[Recipient_email_], ";
         if (columnExists.Contains("State_filing_b_")) initSql += "a.[State_filing_b_] = b.[State_filing_b_], ";
         if (columnExists.Contains("State_filing_a_")) initSql += "a.[State_filing_a_] = b.[State_filing_a_], ";
         if (columnExists.Contains("Date_of_PMT_")) initSql += "a.[Date_of_PMT_] = b.[Date_of_PMT_], ";
         if (columnExists.Contains("PAYERS_telephone_no_")) initSql += "a.[PAYERS_telephone_no_] = b.[PAYERS_telephone_no_], ";
         if (columnExists.Contains("PAYERS_state_")) initSql += "a.[PAYERS_state_] = b.[PAYERS_state_], ";
         if (columnExists.Contains("PAYERS_street_address_1_")) initSql += "a.[PAYERS_street_address_1_] = b.[PAYERS_street_address_1_], ";
         if (columnExists.Contains("local_distribution_b_")) initSql += "a.[local_distribution_b_] = b.[local_distribution_b_], ";
         if (columnExists.Contains("local_distribution_a_")) initSql += "a.[local_distribution_a_] = b.[local_distribution_a_], ";
         if (columnExists.Contains("name_of_locality_b_")) initSql += "a.[name_of_locality_b_] = b.[name_of_locality_b_], ";
         if (columnExists.Contains("name_of_locality_a_")) initSql += "a.[name_of_locality_a_] = b.[name_of_locality_a_], ";
         if (columnExists.Contains("Local_tax_withheld_b_")) initSql += "a.[Local_tax_withheld_b_] = b.[Local_tax_withheld_b_], ";
         if (columnExists.Contains("Local_tax_withheld_a_")) initSql += "a.[Local_tax_withheld_a_] = b.[Local_tax_withheld_a_], ";
         if (columnExists.Contains("State_distribution_b_")) initSql += "a.[State_distribution_b_] = b.[State_distribution_b_], ";
         if (columnExists.Contains("State_No_b_")) initSql += "a.[State_No_b_] = b.[State_No_b_], ";
         if (columnExists.Contains("StatePayers_state_b1_")) initSql += "a.[StatePayers_state_b1_] = b.[StatePayers_state_b1_], ";
         if (columnExists.Contains("StatePayers_state_a1_")) initSql += "a.[StatePayers_state_a1_] = b.[StatePayers_state_a1_], ";
         if (columnExists.Contains("State_tax_withheld_b_")) initSql += "a.[State_tax_withheld_b_] = b.[State_tax_withheld_b_], ";
         if (columnExists.Contains("State_distribution_a_")) initSql += "a.[State_distribution_a_] = b.[State_distribution_a_], ";
         if (columnExists.Contains("Total_employee_contributions_")) initSql += "a.[Total_employee_contributions_] = b.[Total_employee_contributions_], ";
         if (columnExists.Contains("Net_unrealized_appreciation_")) initSql += "a.[Net_unrealized_appreciation_] = b.[Net_unrealized_appreciation_], ";
         if (columnExists.Contains("Employee_contributions_")) initSql += "a.[Employee_contributions_] = b.[Employee_contributions_], ";
         if (columnExists.Contains("Federal_income_")) initSql += "a.[Federal_income_] = b.[Federal_income_], ";
         if (columnExists.Contains("Capital_gain_")) initSql += "a.[Capital_gain_] = b.[Capital_gain_], ";
         if (columnExists.Contains("Account_number_")) initSql += "a.[Account_number_] = b.[Account_number_], ";
         if (columnExists.Contains("Amt_allocable_IRR_")) initSql += "a.[Amt_allocable_IRR_] = b.[Amt_allocable_IRR_], ";
         if (columnExists.Contains("FATCA_filiing_requirement_")) initSql += "a.[FATCA_filiing_requirement_] = b.[FATCA_filiing_requirement_], ";
         if (columnExists.Contains("_1styear_desig_RothContrib_")) initSql += "a.[_1styear_desig_RothContrib_] = b.[_1styear_desig_RothContrib_], ";
         if (columnExists.Contains("State_No_a_")) initSql += "a.[State_No_a_] = b.[State_No_a_], ";
         if (columnExists.Contains("State_tax_withheld_a_")) initSql += "a.[State_tax_withheld_a_] = b.[State_tax_withheld_a_], ";
         if (columnExists.Contains("Percentage_of_distribution_")) initSql += "a.[Percentage_of_distribution_] = b.[Percentage_of_distribution_], ";
         if (columnExists.Contains("RECIPIENTS_ZIP_")) initSql += "a.[RECIPIENTS_ZIP_] = b.[RECIPIENTS_ZIP_], ";
         if (columnExists.Contains("RECIPIENTS_country_")) initSql += "a.[RECIPIENTS_country_] = b.[RECIPIENTS_country_], ";
         if (columnExists.Contains("RECIPIENTS_state_")) initSql += "a.[RECIPIENTS_state_] = b.[RECIPIENTS_state_], ";
         if (columnExists.Contains("RECIPIENTS_city_")) initSql += "a.[RECIPIENTS_city_] = b.[RECIPIENTS_city_], ";
         if (columnExists.Contains("Gross_distribution_")) initSql += "a.[Gross_distribution_] = b.[Gross_distribution_], ";
         if (columnExists.Contains("Other_percentage_")) initSql += "a.[Other_percentage_] = b.[Other_percentage_], ";
         if (columnExists.Contains("Other_")) initSql += "a.[Other_] = b.[Other_], ";
         if (columnExists.Contains("RECIPIENTS_street_address_2_")) initSql += "a.[RECIPIENTS_street_address_2_] = b.[RECIPIENTS_street_address_2_], ";
         if (columnExists.Contains("RECIPIENTS_street_address_1_")) initSql += "a.[RECIPIENTS_street_address_1_] = b.[RECIPIENTS_street_address_1_], ";
         if (columnExists.Contains("RECIPIENTS_first_name_")) initSql += "a.[RECIPIENTS_first_name_] = b.[RECIPIENTS_first_name_], ";
         if (columnExists.Contains("IRA_SEP_Simple_")) initSql += "a.[IRA_SEP_Simple_] = b.[IRA_SEP_Simple_], ";
         if (columnExists.Contains("Earnings_on_excess_contrib_")) initSql += "a.[Earnings_on_excess_contrib_] = b.[Earnings_on_excess_contrib_], ";
         if (columnExists.Contains("Trump_account_")) initSql += "a.[Trump_account_] = b.[Trump_account_], ";
         if (columnExists.Contains("PAYERS_contact_name_")) initSql += "a.[PAYERS_contact_name_] = b.[PAYERS_contact_name_], ";
         if (columnExists.Contains("RECIPIENTS_suffix_")) initSql += "a.[RECIPIENTS_suffix_] = b.[RECIPIENTS_suffix_], ";
         if (columnExists.Contains("RECIPIENTS_middle_")) initSql += "a.[RECIPIENTS_middle_] = b.[RECIPIENTS_middle_], ";
         if (columnExists.Contains("RECIPIENTS_businessname_")) initSql += "a.[RECIPIENTS_businessname_] = b.[RECIPIENTS_businessname_], ";
         if (columnExists.Contains("PAYERS_lastname_")) initSql += "a.[PAYERS_lastname_] = b.[PAYERS_lastname_], ";
         if (columnExists.Contains("PAYERS_firstname_")) initSql += "a.[PAYERS_firstname_] = b.[PAYERS_firstname_], ";

         // Trims the comma and space that follow the last SET item.
         initSql = initSql.Substring(0, initSql.Length - 2);

         return initSql + secondSql + whereSql;
      }

      private string GetSelectSql()
      {
         List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-R_tbl");
         HashSet<string> columnExists = new HashSet<string>();
         foreach (var column in columns)
         {
            columnExists.Add(column);
         }

         string initSql = "SELECT a.[Id], ";
         // With an inner join, passed Ids that are not stored return no row, and their objects are
         // left untouched.
         string secondSql = " FROM [Forms2026].[1099-R] a INNER JOIN @rows b ";
         string whereSql = "ON a.[Id] = b.Id";

         if (columnExists.Contains("Distribution_codes1_")) initSql += "a.[Distribution_codes1_], ";
         if (columnExists.Contains("RECIPIENTS_last_name_")) initSql += "a.[RECIPIENTS_last_name_], ";
         if (columnExists.Contains("RECIPIENTS_TIN_"))
         {
            initSql += "a.[RECIPIENTS_TIN_], ";
            initSql += "a.[RECIPIENTS_TIN__enc], ";
         }
         if (columnExists.Contains("PAYERS_TIN_"))
         {
            initSql += "a.[PAYERS_TIN_], ";
            initSql += "a.[PAYERS_TIN__enc], ";
         }
         if (columnExists.Contains("Total_distribution_")) initSql += "a.[Total_distribution_], ";
         if (columnExists.Contains("Taxable_amount_notDetermined_")) initSql += "a.[Taxable_amount_notDetermined_], ";
         if (columnExists.Contains("PAYERS_postal_code_")) initSql += "a.[PAYERS_postal_code_], ";
         if (columnExists.Contains("PAYERS_country_")) initSql += "a.[PAYERS_country_], ";
         if (columnExists.Contains("Taxable_amount_")) initSql += "a.[Taxable_amount_], ";
         if (columnExists.Contains("PAYERS_city_")) initSql += "a.[PAYERS_city_], ";
         if (columnExists.Contains("PAYERS_street_address_2_")) initSql += "a.[PAYERS_street_address_2_], ";
         if (columnExists.Contains("PAYERS_name_1_")) initSql += "a.[PAYERS_name_1_], ";
         if (columnExists.Contains("CORRECTED_")) initSql += "a.[CORRECTED_], ";
         if (columnExists.Contains("VOID_")) initSql += "a.[VOID_], ";
         if (columnExists.Contains("Recipient_phone_")) initSql += "a.[Recipient_phone_], ";
         if (columnExists.Contains("Payers_email_")) initSql += "a.[Payers_email_], ";
         if (columnExists.Contains("Recipient_email_")) initSql += "a.[Recipient_email_], ";
         if (columnExists.Contains("State_filing_b_")) initSql += "a.[State_filing_b_], ";
         if (columnExists.Contains("State_filing_a_")) initSql += "a.[State_filing_a_], ";
         if (columnExists.Contains("Date_of_PMT_")) initSql += "a.[Date_of_PMT_], ";
         if (columnExists.Contains("PAYERS_telephone_no_")) initSql += "a.[PAYERS_telephone_no_], ";
         if (columnExists.Contains("PAYERS_state_")) initSql += "a.[PAYERS_state_], ";
         if (columnExists.Contains("PAYERS_street_address_1_")) initSql += "a.[PAYERS_street_address_1_], ";
         if (columnExists.Contains("local_distribution_b_")) initSql += "a.[local_distribution_b_], ";
         if (columnExists.Contains("local_distribution_a_")) initSql += "a.[local_distribution_a_], ";
         if (columnExists.Contains("name_of_locality_b_")) initSql += "a.[name_of_locality_b_], ";
         if (columnExists.Contains("name_of_locality_a_")) initSql += "a.[name_of_locality_a_], ";
         if (columnExists.Contains("Local_tax_withheld_b_")) initSql += "a.[Local_tax_withheld_b_], ";
         if (columnExists.Contains("Local_tax_withheld_a_")) initSql += "a.[Local_tax_withheld_a_], ";
         if (columnExists.Contains("State_distribution_b_")) initSql += "a.[State_distribution_b_], ";
         if (columnExists.Contains("State_No_b_")) initSql += "a.[State_No_b_], ";
         if (columnExists.Contains("StatePayers_state_b1_")) initSql += "a.[StatePayers_state_b1_], ";
         if (columnExists.Contains("StatePayers_state_a1_")) initSql += "a.[StatePayers_state_a1_], ";
         if (columnExists.Contains("State_tax_withheld_b_")) initSql += "a.[State_tax_withheld_b_], ";
         if (columnExists.Contains("State_distribution_a_")) initSql += "a.[State_distribution_a_], ";
         if (columnExists.Contains("Total_employee_contributions_")) initSql += "a.[Total_employee_contributions_], ";
         if (columnExists.Contains("Net_unrealized_appreciation_")) initSql += "a.[Net_unrealized_appreciation_], ";
         if (columnExists.Contains("Employee_contributions_")) initSql += "a.[Employee_contributions_], ";
         if (columnExists.Contains("Federal_income_")) initSql += "a.[Federal_income_], ";
         if (columnExists.Contains("Capital_gain_")) initSql += "a.[Capital_gain_], ";
         if (columnExists.Contains("Account_number_")) initSql += "a.[Account_number_], ";
         if (columnExists.Contains("Amt_allocable_IRR_")) initSql += "a.[Amt_allocable_IRR_], ";
         if (columnExists.Contains("FATCA_filiing_requirement_")) initSql += "a.[FATCA_filiing_requirement_], ";
         if (columnExists.Contains("_1styear_desig_RothContrib_")) initSql += "a.[_1styear_desig_RothContrib_], ";
         if (columnExists.Contains("State_No_a_")) initSql += "a.[State_No_a_], ";
         if (columnExists.Contains("State_tax_withheld_a_")) initSql += "a.[State_tax_withheld_a_], ";
         if (columnExists.Contains("Percentage_of_distribution_")) initSql += "a.[Percentage_of_distribution_], ";
         if (columnExists.Contains("RECIPIENTS_ZIP_")) initSql += "a.[RECIPIENTS_ZIP_], ";
         if (columnExists.Contains("RECIPIENTS_country_")) initSql += "a.[RECIPIENTS_country_], ";
         if (columnExists.Contains("RECIPIENTS_state_")) initSql += "a.[RECIPIENTS_state_], ";
         if (columnExists.Contains("RECIPIENTS_city_")) initSql += "a.[RECIPIENTS_city_], ";
         if (columnExists.Contains("Gross_distribution_")) initSql += "a.[Gross_distribution_], ";
         if (columnExists.Contains("Other_percentage_")) initSql += "a.[Other_percentage_], ";
         if (columnExists.Contains("Other_")) initSql += "a.[Other_], ";
         if (columnExists.Contains("RECIPIENTS_street_address_2_")) initSql += "a.[RECIPIENTS_street_address_2_], ";
         if (columnExists.Contains("RECIPIENTS_street_address_1_")) initSql += "a.[RECIPIENTS_street_address_1_], ";
         if (columnExists.Contains("RECIPIENTS_first_name_")) initSql += "a.[RECIPIENTS_first_name_], ";
         if (columnExists.Contains("IRA_SEP_Simple_")) initSql += "a.[IRA_SEP_Simple_], ";
         if (columnExists.Contains("Earnings_on_excess_contrib_")) initSql += "a.[Earnings_on_excess_contrib_], ";
         if (columnExists.Contains("Trump_account_")) initSql += "a.[Trump_account_], ";
         if (columnExists.Contains("PAYERS_contact_name_")) initSql += "a.[PAYERS_contact_name_], ";
         if (columnExists.Contains("RECIPIENTS_suffix_")) initSql += "a.[RECIPIENTS_suffix_], ";
         if (columnExists.Contains("RECIPIENTS_middle_")) initSql += "a.[RECIPIENTS_middle_], ";
         if (columnExists.Contains("RECIPIENTS_businessname_")) initSql += "a.[RECIPIENTS_businessname_], ";
         if (columnExists.Contains("PAYERS_lastname_")) initSql += "a.[PAYERS_lastname_], ";
         if (columnExists.Contains("PAYERS_firstname_")) initSql += "a.[PAYERS_firstname_], ";

         // a.[Id] is always in the list, so there is always a trailing separator to trim, even
         // when the type has no other column.
         initSql = initSql.Substring(0, initSql.Length - 2);

         return initSql + secondSql + whereSql;
      }

      /// <summary>
      /// Deletes by Id alone, so unlike the other builders it needs no column list and does not
      /// touch the cache.
      /// </summary>
      private string GetDeleteSql()
      {
         string initSql = @"DELETE a ";
         string secondSql = @"FROM [Forms2026].[1099-R] a INNER JOIN @rows b ";
         string whereSql = @"ON a.[Id] = b.Id";

         return initSql + secondSql + whereSql;
      }
      
      /// <summary>
      /// Static, so the list is shared by every instance in the process and read from the server
      /// once. A read that finds zero columns is not cached, and the query runs again on the next
      /// call.
      /// </summary>
      private static List<string> _tableColumnNames = new List<string> { };
      
      /// <summary>
      /// Returns the table type's column names in declared order, read from the system catalog.
      /// Every caller here passes Forms2026 and 1099-R_tbl; once cached, the list is returned
      /// without looking at the arguments. It opens the connection when closed and runs on the
      /// current transaction, if any.
      /// </summary>
      public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
      {
         if (_tableColumnNames.Count != 0) return _tableColumnNames;
         if (_connection.State == System.Data.ConnectionState.Closed)
         {
            _connection.Open();
         }
         
         List<string> results = new List<string>();
         
         // sys.table_types links to its columns through type_table_object_id, and ordering by
         // column_id gives the declared order that positional binding of the structured parameter
         // relies on.
         string sql = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";
         
         using (var cmd = new SqlCommand())
         {
            if (_transaction != null) cmd.Transaction = _transaction;
            cmd.Connection = _connection;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = sql;
            // Schema and type names go in as parameters rather than being spliced into the text,
            // and AddWithValue types each one from the .NET string.
            cmd.Parameters.AddWithValue("tableTypeName", tableTypeName);
            cmd.Parameters.AddWithValue("schemaName", schemaName);

            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(cmd))
            {
               DataSet dataSet = new DataSet();
               sqlDataAdapter.Fill(dataSet);
               DataTable dataTable = dataSet.Tables[0];

               foreach (DataRow row in dataTable.Rows)
               {
                  results.Add(row["ColumnName"].ToString());
               }
            }
         }
         
         // The cache is set only after the whole read succeeds, so an exception during the query
         // leaves it as it was.
         _tableColumnNames = results;
         return results;
      }
      
      private delegate void SetSqlParameters(SqlParameterCollection parameters, IForm1099R data);
  }
}
