/*
 * Command-line host for the 1099-R plug-ins of 2026: it finds classes in the Forms1099R assembly
 * by their form-type and year attributes and creates them by reflection. The pdf and print
 * commands pick a layout by its PrintAttribute file name and feed it forms and parameters read
 * from JSON files, with no database involved. Every other command opens a SqlConnection. It then
 * either runs a GO-separated schema script, or hands the connection and optional TIN encryption
 * delegates to the single data-operations class before calling it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using FireFormInterfaces;

namespace FireFormCode
{
   /// <summary>
   /// Does the host's part: finds the 1099-R classes of 2026 by their attributes and calls them.
   /// </summary>
   public static class Program
   {
      private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

      /// <summary>
      /// Transaction is always null, so plug-in commands run outside any host transaction.
      /// </summary>
      private class HostConnection : IDatabaseConnection
      {
         public HostConnection(SqlConnection connection) { Connection = connection; }
         public SqlConnection Connection { get; }
         public SqlTransaction Transaction => null;
      }

      public static int Main(string[] args)
      {
         if (args.Length < 2)
         {
            Console.Error.WriteLine("usage: setup <schema.sql> | insert|update <forms.json> | select|delete <id>... |\n" +
               "       pdf <layout.pdf> <forms.json> <out.pdf> [parameters.json] | print <layout.pdf> <forms.json> [parameters.json]");
            return 2;
         }
         switch (args[0])
         {
            case "pdf":
               // args[1] is matched against PrintAttribute file names and is not opened here; the
               // parameters file is the optional fifth argument.
               using (var pdf = Layout<IPrint>(args[1]).PrintToPDF(ReadForms(args[2]), ReadParameters(args.ElementAtOrDefault(4))))
               using (var output = File.Create(args[3]))
               {
                  pdf.CopyTo(output);
               }
               return 0;
            case "print":
               Layout<IPhysicalPrint>(args[1]).Print(ReadForms(args[2]), ReadParameters(args.ElementAtOrDefault(3)));
               return 0;
         }

         string connectionString = Environment.GetEnvironmentVariable("FORMS_DB") ?? "Host=127.0.0.1;Port=55432;Username=postgres;Database=forms";
         using (var connection = new SqlConnection(connectionString))
         {
            connection.Open();
            if (args[0] == "setup")
            {
               // With Multiline, a line holding only GO (with optional spaces) splits the script,
               // so "CREATE ...\nGO\nINSERT ..." runs as two commands; the match is
               // case-sensitive, and batches of only whitespace are skipped.
               foreach (var batch in Regex.Split(File.ReadAllText(args[1]), @"^\s*GO\s*$", RegexOptions.Multiline).Where(b => b.Trim().Length > 0))
               {
                  using (var command = new SqlCommand { Connection = connection, CommandText = batch })
                  {
                     command.ExecuteNonQuery();
                  }
               }
               return 0;
            }

            var operations = DataOperations();
            operations.SetConnection(new HostConnection(connection));
            string key = Environment.GetEnvironmentVariable("FORMS_TIN_KEY");
            if (!string.IsNullOrEmpty(key)) operations.SetEncryptionMethods(s => Encrypt(key, s), s => Decrypt(key, s));

            // select and delete build one form per argument with only Id set; long.Parse throws on
            // an argument such as "12a".
            List<object> forms = args[0] == "insert" || args[0] == "update"
               ? ReadForms(args[1])
               : args.Skip(1).Select(id => (object)new Form1099R { Id = long.Parse(id) }).ToList();
            DatabaseOperationResult result;
            switch (args[0])
            {
               case "insert": result = operations.Insert(forms); break;
               case "update": result = operations.Update(forms); break;
               case "select": result = operations.Select(forms); break;
               case "delete": result = operations.Delete(forms); break;
               default: Console.Error.WriteLine("unknown command " + args[0]); return 2;
            }
            if (!result.Success)
            {
               Console.Error.WriteLine(result.Exception.Message);
               return 1;
            }
            // select prints the same objects it passed in, so it shows whatever the plug-in wrote
            // into them.
            Console.WriteLine(args[0] == "select" ? JsonSerializer.Serialize(forms.Cast<Form1099R>(), Json) : args[0] + ": " + forms.Count + " form(s)");
            return 0;
         }
      }

      private static IEnumerable<Type> PluginTypes()
      {
         return Assembly.Load("Forms1099R").GetTypes()
            .Where(t => t.GetCustomAttribute<FormTypeAttribute>()?.FormType == "1099-R" && t.GetCustomAttribute<FormYearAttribute>()?.Year == 2026);
      }

      private static IDatabaseOperations DataOperations()
      {
         // Single throws unless exactly one class carries DataOperationsAttribute.
         Type type = PluginTypes().Single(t => t.GetCustomAttribute<DataOperationsAttribute>() != null);
         return (IDatabaseOperations)Activator.CreateInstance(type);
      }

      private static T Layout<T>(string fileName)
      {
         // The file name must equal the attribute's exactly: "layouts/a.pdf" does not match
         // "a.pdf".
         Type type = PluginTypes().Single(t => t.GetCustomAttribute<PrintAttribute>()?.FileName == fileName);
         return (T)Activator.CreateInstance(type);
      }

      private static List<object> ReadForms(string file)
      {
         return JsonSerializer.Deserialize<List<Form1099R>>(File.ReadAllText(file), Json).Cast<object>().ToList();
      }

      private static PrintParameters ReadParameters(string file)
      {
         // Without a file the defaults apply: FormKind Original, PrintType Physical, no draft and
         // no default fields.
         return file == null ? new PrintParameters() : JsonSerializer.Deserialize<PrintParameters>(File.ReadAllText(file), Json);
      }

      /// <summary>AES with a key made from FORMS_TIN_KEY; the IV leads the stored base64 text.</summary>
      private static string Encrypt(string key, string plain)
      {
         if (plain == null) return null;
         using (var aes = Aes.Create())
         {
            // SHA-256 turns the key text into the 32 bytes of an AES-256 key; each call gets a
            // fresh random IV from Aes.Create.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
            // Stored as base64 of the IV followed by the PKCS7-padded ciphertext: an 11-byte TIN
            // pads to 16 bytes, 32 with the IV, and 44 base64 characters.
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
         }
      }

      private static string Decrypt(string key, string stored)
      {
         // Empty text passes through; Encrypt never yields it, since even "" becomes an IV plus
         // one padding block.
         if (string.IsNullOrEmpty(stored)) return stored;
         byte[] data = Convert.FromBase64String(stored);
         using (var aes = Aes.Create())
         {
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
         }
      }
   }
}
