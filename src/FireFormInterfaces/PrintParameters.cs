using System.Collections.Generic;
using System.Drawing;

namespace FireFormInterfaces
{
   public class PrintParameters
   {
      public enum FormKindEnum { Original, SameRecipientPerPage }

      public enum PrintTypeEnum { Physical, Overlay, DataOnly }

      public FormKindEnum FormKind { get; set; }
      public PrintTypeEnum PrintType { get; set; }
      public bool IsDraft { get; set; }
      /// <summary>Fields added to every page; a name ending in a slot number goes to that slot.</summary>
      public List<FieldData> DefaultData { get; set; } = new List<FieldData>();
      /// <summary>Moves printed content right (X) and down (Y), in points.</summary>
      public Point PrePrintedOffset { get; set; }
      /// <summary>Grows printed content by Width and Height, in points.</summary>
      public Size PrePrintedSizeOffset { get; set; }
   }
}
