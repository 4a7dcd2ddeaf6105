// Stand-in for the printer (a device): each job is copied, numbered in order, into the folder that
// FORMS_PRINTER_DIR names, or a temp folder when it is unset.
using System;
using System.IO;

namespace Printing
{
   public static class Printer
   {
      public static void Print(string fileName)
      {
         string folder = Environment.GetEnvironmentVariable("FORMS_PRINTER_DIR");
         if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "forms-printer");
         Directory.CreateDirectory(folder);
         int number = Directory.GetFiles(folder, "job-*.pdf").Length + 1;
         File.Copy(fileName, Path.Combine(folder, $"job-{number:D4}.pdf"));
      }
   }
}
