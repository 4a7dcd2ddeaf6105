using System;

namespace FireFormInterfaces
{
   /// <summary>The form type a plug-in class serves, e.g. "1099-R".</summary>
   [AttributeUsage(AttributeTargets.Class)]
   public class FormTypeAttribute : Attribute
   {
      public FormTypeAttribute(string formType) { FormType = formType; }
      public string FormType { get; }
   }

   /// <summary>The tax year a plug-in class serves.</summary>
   [AttributeUsage(AttributeTargets.Class)]
   public class FormYearAttribute : Attribute
   {
      public FormYearAttribute(int year) { Year = year; }
      public int Year { get; }
   }

   /// <summary>Marks a print layout and names its PDF template file.</summary>
   [AttributeUsage(AttributeTargets.Class)]
   public class PrintAttribute : Attribute
   {
      public PrintAttribute(string fileName) { FileName = fileName; }
      public string FileName { get; }
   }

   /// <summary>Marks the class that stores a form type in the database.</summary>
   [AttributeUsage(AttributeTargets.Class)]
   public class DataOperationsAttribute : Attribute
   {
   }
}
