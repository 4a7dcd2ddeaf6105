using System.Collections.Generic;
using System.IO;
using FireFormInterfaces;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormPDF.Forms2026
{
   /// <summary>
   /// Fills page 1 of a PDF template once for each ApplyDataToPage call and keeps the flattened pages
   /// in order.
   /// </summary>
   public class Generate
   {
      private readonly byte[] _template;
      private readonly bool _isDraft;
      private readonly bool _dataOnly;
      private readonly List<byte[]> _pages = new List<byte[]>();

      /// <param name="dataOnly">True for pre-printed paper: only the filled values are kept.</param>
      public Generate(Stream template, bool isDraft, bool dataOnly)
      {
         using (var buffer = new MemoryStream())
         {
            template.CopyTo(buffer);
            _template = buffer.ToArray();
         }
         _isDraft = isDraft;
         _dataOnly = dataOnly;
      }

      /// <summary>Adds one page: the template's fields set by name (unknown names skipped), flattened.</summary>
      public void ApplyDataToPage(List<FieldData> data)
      {
         var reader = new PdfReader(_template);
         if (_dataOnly) reader.SetPageContent(1, new byte[0]);
         using (var output = new MemoryStream())
         {
            var stamper = new PdfStamper(reader, output);
            AcroFields fields = stamper.AcroFields;
            foreach (var field in data)
            {
               if (fields.Fields.ContainsKey(field.Name)) fields.SetField(field.Name, field.Value);
            }
            stamper.FormFlattening = true;
            if (_isDraft) AddWatermark(stamper.GetOverContent(1), reader.GetPageSize(1));
            stamper.Close();
            reader.Close();
            _pages.Add(output.ToArray());
         }
      }

      private static void AddWatermark(PdfContentByte content, Rectangle page)
      {
         content.SaveState();
         content.SetGrayFill(0.75f);
         content.BeginText();
         content.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, false), 150);
         content.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", page.Width / 2, page.Height / 2, 45);
         content.EndText();
         content.RestoreState();
      }

      /// <summary>Writes all pages, in order, as one PDF.</summary>
      public void Save(string fileName)
      {
         using (var output = new FileStream(fileName, FileMode.Create))
         {
            var document = new Document();
            var copy = new PdfCopy(document, output);
            document.Open();
            foreach (var page in _pages)
            {
               var reader = new PdfReader(page);
               // The fields are flattened; a form dictionary left in the catalog would be copied
               // as a reference to an object that is never written.
               reader.Catalog.Remove(PdfName.Acroform);
               copy.AddPage(copy.GetImportedPage(reader, 1));
            }
            document.Close();
         }
      }

      /// <summary>Writes each page to a new temp file; returns their paths in page order.</summary>
      public List<string> SaveToFiles()
      {
         var files = new List<string>();
         foreach (var page in _pages)
         {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, page);
            files.Add(file);
         }
         return files;
      }
   }
}
