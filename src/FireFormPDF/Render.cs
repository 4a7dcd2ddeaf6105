using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
   /// <summary>Sends page files to the printer, placed for pre-printed paper.</summary>
   public class Render
   {
      private readonly List<string> _files;
      private readonly Point _offset;
      private readonly Size _sizeOffset;

      /// <param name="prePrintedOffset">Moves the content right (X) and down (Y), in points.</param>
      /// <param name="prePrintedSizeOffset">Grows the content's width and height, in points.</param>
      public Render(List<string> files, Point prePrintedOffset, Size prePrintedSizeOffset)
      {
         _files = files;
         _offset = prePrintedOffset;
         _sizeOffset = prePrintedSizeOffset;
      }

      /// <summary>Prints each file in order on a page of its size, then deletes the page files.</summary>
      public void PrintPdf()
      {
         foreach (var file in _files)
         {
            string placed = Path.GetTempFileName();
            var reader = new PdfReader(file);
            var size = reader.GetPageSize(1);
            using (var output = new FileStream(placed, FileMode.Create))
            {
               var document = new iTextSharp.text.Document(size, 0, 0, 0, 0);
               var writer = PdfWriter.GetInstance(document, output);
               document.Open();
               float scaleX = (size.Width + _sizeOffset.Width) / size.Width;
               float scaleY = (size.Height + _sizeOffset.Height) / size.Height;
               // The top-left corner moves by the offset; the page grows from there to the right and down.
               float top = size.Height - _offset.Y;
               // The matrix is written in full: AddTemplate would round the scale to two decimals.
               var content = writer.DirectContent;
               content.SaveState();
               content.SetLiteral(string.Format(CultureInfo.InvariantCulture, "{0} 0 0 {1} {2} {3} cm\n", scaleX, scaleY, _offset.X, top - scaleY * size.Height));
               content.AddTemplate(writer.GetImportedPage(reader, 1), 0, 0);
               content.RestoreState();
               document.Close();
            }
            reader.Close();
            Printing.Printer.Print(placed);
            File.Delete(placed);
            File.Delete(file);
         }
      }
   }
}
