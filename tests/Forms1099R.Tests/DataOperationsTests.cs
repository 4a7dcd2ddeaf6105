/*
 * Drives the 1099-R data class against the shared test database: insert, select, update, delete,
 * encrypted TINs, bulk insert and errors. Each test gets its own operations object from
 * TestDatabase.Operations. Each test uses its own Id range (101–102, 151, 201–203, 301–302,
 * 10000–11233, 401), so rows from one test never meet another's assertions in the one database.
 * Results are checked two ways. AssertSameForm compares every interface property of a form read
 * back. Count reads the stored table directly and bypasses the data class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2026;
using FireFormInterfaces.Forms2026;
using Xunit;

namespace Forms1099R.Tests
{
   /// <summary>
   /// xUnit gives every class in this collection the one TestDatabase fixture and does not run
   /// tests in the same collection in parallel.
   /// </summary>
   [Collection("database")]
   public class DataOperationsTests
   {
      private readonly TestDatabase _db;

      public DataOperationsTests(TestDatabase db)
      {
         _db = db;
      }

      /// <summary>
      /// Properties are taken from IForm1099R only and compared with object.Equals, so decimals,
      /// nullables and dates compare by value and two nulls match; the property name becomes the
      /// failure message.
      /// </summary>
      private static void AssertSameForm(IForm1099R expected, IForm1099R actual)
      {
         foreach (PropertyInfo property in typeof(IForm1099R).GetProperties())
         {
            Assert.True(Equals(property.GetValue(expected), property.GetValue(actual)), property.Name);
         }
      }

      /// <summary>
      /// The where text is pasted in unchanged, so callers quote column names in double quotes;
      /// PostgreSQL returns count(*) as bigint, hence the cast to long.
      /// </summary>
      private long Count(string where)
      {
         return (long)_db.Query("SELECT count(*) AS n FROM \"Forms2026\".\"1099-R\" WHERE " + where).Rows[0]["n"];
      }

      [Fact]
      public void InsertThenSelectGivesTheFormsBack()
      {
         var stored = new List<object> { SampleForms.Make(101, "Lee"), SampleForms.Make(102, "Ng") };
         var operations = _db.Operations();
         Assert.True(operations.Insert(stored).Success);

         // Id 199 has no row, so Select must leave this form as it is, which is checked through
         // its last name.
         var notStored = new Form1099R { Id = 199, RECIPIENTS_last_name_ = "Unchanged" };
         var read = new List<object> { new Form1099R { Id = 101 }, new Form1099R { Id = 102 }, notStored };
         var result = operations.Select(read);

         Assert.True(result.Success, result.Exception?.ToString());
         AssertSameForm((IForm1099R)stored[0], (IForm1099R)read[0]);
         AssertSameForm((IForm1099R)stored[1], (IForm1099R)read[1]);
         Assert.Equal("Unchanged", notStored.RECIPIENTS_last_name_);
      }

      [Fact]
      public void InsertAndSelectUnderACommaDecimalDayFirstCulture()
      {
         var culture = CultureInfo.CurrentCulture;
         // Under de-DE, 1101.25 prints as "1101,25" and dates put the day first, so this round
         // trip passes only if the data class does not format values by the current culture.
         CultureInfo.CurrentCulture = new CultureInfo("de-DE");
         try
         {
            var stored = SampleForms.Make(151, "Weber");
            var operations = _db.Operations();
            var result = operations.Insert(new List<object> { stored });
            Assert.True(result.Success, result.Exception?.Message);
            var read = new Form1099R { Id = 151 };
            Assert.True(operations.Select(new List<object> { read }).Success);
            AssertSameForm(stored, read);
         }
         finally
         {
            // Restored in finally so a failed assertion does not leave later tests in this thread
            // under de-DE.
            CultureInfo.CurrentCulture = culture;
         }
      }

      [Fact]
      public void UpdateAndDeleteTouchOnlyTheListedStoredIds()
      {
         var operations = _db.Operations();
         Assert.True(operations.Insert(new List<object> { SampleForms.Make(201, "A"), SampleForms.Make(202, "B"), SampleForms.Make(203, "C") }).Success);

         var changed = SampleForms.Make(201, "Changed");
         // A null amount and a set flag check that Update writes nulls and booleans, not only
         // filled values.
         changed.Gross_distribution_ = null;
         changed.VOID_ = true;
         // Id 299 was never inserted; Update must not create it, so its count stays 0.
         Assert.True(operations.Update(new List<object> { changed, SampleForms.Make(299, "Nobody") }).Success);
         var read = new Form1099R { Id = 201 };
         Assert.True(operations.Select(new List<object> { read }).Success);
         AssertSameForm(changed, read);
         Assert.Equal(0, Count("\"Id\" = 299"));

         // Deleting 201 and 203 out of 201–203 must leave exactly one row, and that row must be
         // 202.
         Assert.True(operations.Delete(new List<object> { new Form1099R { Id = 201 }, new Form1099R { Id = 203 } }).Success);
         Assert.Equal(1, Count("\"Id\" BETWEEN 201 AND 203"));
         Assert.Equal(1, Count("\"Id\" = 202"));
      }

      [Fact]
      public void TinsAreStoredEncryptedAndReadBackWithTheDecryptor()
      {
         // The encryptor reverses the text and prefixes "enc:"; the decryptor drops those four
         // characters and reverses back, e.g. "12-3456789" ↔ "enc:9876543-21".
         Func<string, string> encrypt = s => s == null ? null : "enc:" + new string(s.Reverse().ToArray());
         Func<string, string> decrypt = s => s == null ? null : new string(s.Substring(4).Reverse().ToArray());
         var plain = _db.Operations();
         // Row 302 is stored through an object with no encryption methods, so its TINs go in as
         // plain text.
         Assert.True(plain.Insert(new List<object> { SampleForms.Make(302, "Plain") }).Success);
         var encrypted = _db.Operations();
         encrypted.SetEncryptionMethods(encrypt, decrypt);
         var form = SampleForms.Make(301, "Secret");
         Assert.True(encrypted.Insert(new List<object> { form }).Success);

         // With encryption set, the plain TIN columns hold empty strings and the encrypted text
         // sits in the "_enc" columns.
         var row = _db.Query("SELECT * FROM \"Forms2026\".\"1099-R\" WHERE \"Id\" = 301").Rows[0];
         Assert.Equal("", row["RECIPIENTS_TIN_"]);
         Assert.Equal("", row["PAYERS_TIN_"]);
         Assert.Equal(encrypt(form.RECIPIENTS_TIN_), row["RECIPIENTS_TIN__enc"]);
         Assert.Equal(encrypt(form.PAYERS_TIN_), row["PAYERS_TIN__enc"]);

         var readEncrypted = new Form1099R { Id = 301 };
         var readPlain = new Form1099R { Id = 302 };
         // One Select with the decryptor must handle both rows: 301 is decrypted and plain row 302
         // comes back as stored.
         Assert.True(encrypted.Select(new List<object> { readEncrypted, readPlain }).Success);
         Assert.Equal(form.RECIPIENTS_TIN_, readEncrypted.RECIPIENTS_TIN_);
         Assert.Equal(form.PAYERS_TIN_, readEncrypted.PAYERS_TIN_);
         Assert.Equal(SampleForms.Make(302, "Plain").RECIPIENTS_TIN_, readPlain.RECIPIENTS_TIN_);

         var withoutDecryptor = new Form1099R { Id = 301 };
         // Without a decryptor, only the empty plain columns are read for row 301.
         Assert.True(plain.Select(new List<object> { withoutDecryptor }).Success);
         Assert.Equal("", withoutDecryptor.RECIPIENTS_TIN_);
         Assert.Equal("", withoutDecryptor.PAYERS_TIN_);
      }

      [Fact]
      public void InsertOfAThousandFormsOrMoreStoresEveryOne()
      {
         // 1234 forms with Ids 10000 through 11233 (10000 + 1234 − 1), which are the bounds
         // counted below.
         var forms = Enumerable.Range(10000, 1234).Select(id => (object)SampleForms.Make(id, "Bulk" + id)).ToList();
         Assert.True(_db.Operations().Insert(forms).Success);
         Assert.Equal(1234, Count("\"Id\" BETWEEN 10000 AND 11233"));
      }

      [Fact]
      public void ErrorsAndOtherItemTypes()
      {
         var unconnected = new _1099_R_DatabaseOperations();
         // The failure is a plain Exception, even for an empty list.
         var error = Assert.Throws<Exception>(() => unconnected.Select(new List<object>()));
         Assert.Equal("SetConnection must be called before other methods", error.Message);

         var operations = _db.Operations();
         // Only the Form1099R survives ExtractOperableItems; the string and the integer are passed
         // over, so Insert stores just Id 401.
         var mixed = new List<object> { "not a form", SampleForms.Make(401, "Mixed"), 42 };
         Assert.Single(operations.ExtractOperableItems(mixed));
         Assert.True(operations.Insert(mixed).Success);
         Assert.Equal(1, Count("\"Id\" = 401"));

         // Id 401 is already stored, so this Insert reports failure in its result instead of
         // throwing, with the exception and the SQL text still in T-SQL bracket form.
         var duplicate = operations.Insert(new List<object> { SampleForms.Make(401, "Again") });
         Assert.False(duplicate.Success);
         Assert.NotNull(duplicate.Exception);
         Assert.StartsWith("INSERT INTO [Forms2026].[1099-R]", duplicate.Sql);
      }
   }
}
