/*
 * Runs every 1099-R print layout in the data assembly over the same forms and reads the PDF back
 * with PdfPig to check page counts and where words land. A layout is found by the file name on its
 * PrintAttribute and created with Activator, as a host would. Each Layouts row gives the file, the
 * slots per page, the form kind that packs different forms two to a page, and the print type the
 * layout keeps for pre-printed paper. Top and bottom slots are told apart by comparing a word's
 * bottom edge with half of a 792-point Letter page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2026;
using FireFormInterfaces;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;
using static FireFormInterfaces.PrintParameters;

namespace Forms1099R.Tests
{
   public class PrintTests
   {
      /// <summary>
      /// PdfPig's y axis grows upward, so a word whose bottom is above 396 (792 / 2) sits in the
      /// top half.
      /// </summary>
      private const double HalfPage = 396;

      /// <summary>Layout file, slots a page, the form kind that packs forms, the print type for pre-printed paper.</summary>
      public static IEnumerable<object[]> Layouts => new List<object[]>
      {
         new object[] { "5140-1099R-2026-OUTPUT.pdf", 2, FormKindEnum.SameRecipientPerPage, PrintTypeEnum.DataOnly },
         new object[] { "5141-1099R-2026-OUTPUT.pdf", 2, FormKindEnum.Original, PrintTypeEnum.Overlay },
         new object[] { "5142-1099R-2026-OUTPUT.pdf", 2, FormKindEnum.Original, PrintTypeEnum.Physical },
         new object[] { "5143-1099R-2026-Copy1-Copy2-OUTPUT.pdf", 2, FormKindEnum.Original, PrintTypeEnum.Physical },
         new object[] { "5141-1099R-2026-Backer.pdf", 0, FormKindEnum.Original, PrintTypeEnum.Overlay },
         new object[] { "5142-1099R-2026-Backer.pdf", 0, FormKindEnum.Original, PrintTypeEnum.Overlay },
         new object[] { "Copy2-1099R-2026-FrVwng.pdf", 1, FormKindEnum.Original, PrintTypeEnum.Physical },
         new object[] { "1099R-2026-Backer-FrVwng.pdf", 1, FormKindEnum.Original, PrintTypeEnum.Physical },
         new object[] { "1099R-2026-Copy C-Backer-FrVwng.pdf", 1, FormKindEnum.Original, PrintTypeEnum.Overlay },
      };

      /// <summary>
      /// Only layouts with top and bottom slots, for the tests about which slot a form takes.
      /// </summary>
      public static IEnumerable<object[]> TwoSlotLayouts => Layouts.Where(l => (int)l[1] == 2);

      /// <summary>
      /// The string is not a form and is skipped, so three forms print in order: Lee, Ng, Ortiz.
      /// </summary>
      private static readonly List<object> ThreeForms = new List<object>
      {
         SampleForms.Make(1, "Lee"), "not a form", SampleForms.Make(2, "Ng"), SampleForms.Make(3, "Ortiz"),
      };

      /// <summary>The layout class, found and created as a host does.</summary>
      private static object Layout(string file)
      {
         // Single throws unless exactly one type carries the file name.
         Type type = typeof(Form1099R).Assembly.GetTypes()
            .Single(t => t.GetCustomAttribute<PrintAttribute>()?.FileName == file);
         return Activator.CreateInstance(type);
      }

      private static PrintParameters Parameters(FormKindEnum kind, PrintTypeEnum prePrinted)
      {
         // A print type the layout does not take for pre-printed paper gives the full page.
         var normal = prePrinted == PrintTypeEnum.Physical ? PrintTypeEnum.Overlay : PrintTypeEnum.Physical;
         // For example, a layout listed with Overlay is given Physical here.
         return new PrintParameters { FormKind = kind, PrintType = normal };
      }

      private static List<Page> Pages(Stream pdf)
      {
         using (var document = PdfDocument.Open(pdf))
         {
            // ToList reads every page before the document is disposed.
            return document.GetPages().ToList();
         }
      }

      private static List<Page> PrintToPdf(string file, List<object> forms, PrintParameters parameters)
      {
         return Pages(((IPrint)Layout(file)).PrintToPDF(forms, parameters));
      }

      /// <summary>
      /// Only whole words that match exactly count, so "Ng" is not found inside another word.
      /// </summary>
      private static List<Word> Find(Page page, string text) => page.GetWords().Where(w => w.Text == text).ToList();

      private static bool OnTop(Word word) => word.BoundingBox.Bottom > HalfPage;

      [Theory]
      [MemberData(nameof(Layouts))]
      public void EveryLayoutTurnsThreeFormsIntoAPdf(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         var pages = PrintToPdf(file, ThreeForms, Parameters(packing, prePrinted));

         var names = new[] { "Lee", "Ng", "Ortiz" };
         var amounts = new[] { "1001.25", "1002.25", "1003.25" };
         // Two slots put 3 forms on 2 pages (Lee and Ng, then Ortiz); otherwise each form gets its
         // own page.
         Assert.Equal(slots == 2 ? 2 : 3, pages.Count);
         for (int i = 0; i < 3; i++)
         {
            // i / 2 sends forms 0 and 1 to page 0 and form 2 to page 1.
            var page = pages[slots == 2 ? i / 2 : i];
            var name = Assert.Single(Find(page, names[i]));
            Assert.Single(Find(page, amounts[i]));
            // Packed two a page, the second form takes the bottom slot.
            Assert.Equal(slots != 2 || i % 2 == 0, OnTop(name));
         }
         // Outside a draft, every page carries the word "Placeholder", which the draft test
         // expects to disappear.
         Assert.All(pages, page => Assert.NotEmpty(Find(page, "Placeholder")));
      }

      [Theory]
      [MemberData(nameof(TwoSlotLayouts))]
      public void SameRecipientFillsBothSlotsOfItsOwnPage(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         // Picks the kind that does not pack different recipients; the three sample recipients
         // differ, so each gets its own page.
         var sameRecipient = packing == FormKindEnum.Original ? FormKindEnum.SameRecipientPerPage : FormKindEnum.Original;
         var pages = PrintToPdf(file, ThreeForms, Parameters(sameRecipient, prePrinted));

         // Page 1 is Ng's alone: Ng appears in both slots, once on top, and Lee does not appear.
         Assert.Equal(3, pages.Count);
         Assert.Equal(slots, Find(pages[1], "Ng").Count);
         Assert.Single(Find(pages[1], "Ng"), OnTop);
         Assert.Empty(Find(pages[1], "Lee"));
      }

      [Theory]
      [MemberData(nameof(Layouts))]
      public void DraftOnPrePrintedPaperKeepsTheValuesAndDropsTheArt(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         // Here the print type is the pre-printed one from Layouts, unlike the other tests.
         var parameters = new PrintParameters { FormKind = packing, PrintType = prePrinted, IsDraft = true };
         var pages = PrintToPdf(file, ThreeForms, parameters);

         // "DRAFT" is matched over all letters of the page joined together, not word by word.
         Assert.All(pages, page => Assert.Contains("DRAFT", string.Concat(page.Letters.Select(l => l.Value))));
         Assert.All(pages, page => Assert.Empty(Find(page, "Placeholder")));
         // The last form still prints on the last page, so the draft keeps the values.
         Assert.Single(Find(pages.Last(), "Ortiz"));
      }

      [Theory]
      [MemberData(nameof(TwoSlotLayouts))]
      public void DefaultDataForSlotTwoLandsInSlotTwoOnly(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         var parameters = Parameters(packing, prePrinted);
         // The "#2" suffix targets slot two. On page 0 that is Ng's bottom slot. Page 1 holds only
         // Ortiz on top, so the value must not show there.
         parameters.DefaultData.Add(new FieldData { Name = "RECIPIENTS_suffix_#2", Value = "Jr9" });
         var pages = PrintToPdf(file, ThreeForms, parameters);

         Assert.False(OnTop(Assert.Single(Find(pages[0], "Jr9"))));
         Assert.Empty(Find(pages[1], "Jr9"));
      }

      [Theory]
      [MemberData(nameof(Layouts))]
      public void AListWithNoFormIsRefused(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         var layout = Layout(file);
         var parameters = Parameters(packing, prePrinted);
         var forms = new List<object> { "not a form" };
         // PrintToPDF and Print both refuse a list without forms and give the same message.
         Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPrint)layout).PrintToPDF(forms, parameters)).Message);
         Assert.Equal("No printable forms found", Assert.Throws<Exception>(() => ((IPhysicalPrint)layout).Print(forms, parameters)).Message);
      }

      [Theory]
      [MemberData(nameof(Layouts))]
      public void PrintSendsEachPageMovedByThePrePrintedOffset(string file, int slots, FormKindEnum packing, PrintTypeEnum prePrinted)
      {
         // A fresh temp folder is named in FORMS_PRINTER_DIR; the test expects one file there per
         // page printed.
         string printer = Path.Combine(Path.GetTempPath(), "forms-printer-" + Guid.NewGuid());
         Environment.SetEnvironmentVariable("FORMS_PRINTER_DIR", printer);
         var parameters = new PrintParameters { FormKind = packing, PrintType = prePrinted, PrePrintedOffset = new Point(30, 20), PrePrintedSizeOffset = new Size(61, 79) };
         var expected = PrintToPdf(file, ThreeForms, parameters);

         ((IPhysicalPrint)Layout(file)).Print(ThreeForms, parameters);

         // Jobs are sorted by file name, and the last one is taken as the last page.
         var jobs = Directory.GetFiles(printer).OrderBy(f => f).ToList();
         Assert.Equal(expected.Count, jobs.Count);
         var before = Find(expected.Last(), "Ortiz").Single().Letters[0].StartBaseLine;
         var after = Find(Pages(File.OpenRead(jobs.Last())).Single(), "Ortiz").Single().Letters[0].StartBaseLine;
         // Letter, 612 x 792: x' = x * 673/612 + 30, y' = y * 871/792 + (792 - 20 - 871).
         Assert.Equal(before.X * 673 / 612 + 30, after.X, 1);
         // −99 is 792 − 20 − 871; e.g. y = 100 becomes 100 × 871 / 792 − 99 ≈ 10.98, and x = 100
         // becomes ≈ 139.97; both are checked to one decimal place.
         Assert.Equal(before.Y * 871 / 792 - 99, after.Y, 1);
         Directory.Delete(printer, true);
      }
   }
}
