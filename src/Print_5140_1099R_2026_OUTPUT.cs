/*
 * Turns 1099-R form objects into a filled PDF, which is either returned as an in-memory stream or
 * sent to a printer. Both entry points filter the input to IForm1099R items and convert each one
 * to a field list. FillFormsData then arranges those lists into per-page data, and each page is
 * applied to a PDF built from an embedded template. An Original form kind gives each recipient its
 * own page with every slot filled; any other kind places consecutive recipients in consecutive
 * slots. Field names containing "#" get the slot number appended so each copy lands in its own
 * slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
namespace FireFormPDF.Forms2026
{
    [FormType("1099-R")]
    [FormYear(2026)]
    [Print("5140-1099R-2026-OUTPUT.pdf")]
    public class Print_5140_1099R_2026_OUTPUT : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Name of the embedded template resource that both print paths read through
        /// GetManifestResourceStream.
        /// </summary>
        public const string RESOURCE_NAME = "eaf5b0a9-8247-4709-b1f9-043595d7f70e";
        /// <summary>
        /// FillFormsData uses this both as the number of copies per recipient and as the page-break
        /// threshold.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        /// <summary>
        /// Keeps only objects whose runtime type implements IForm1099R, in input order, and drops
        /// everything else, so input with no such objects yields an empty list.
        /// </summary>
        public List<IForm1099R> ExtractOperableItems(List<object> objects) {
            var interfaceType = typeof(IForm1099R);
            return objects
                .Where(q => interfaceType.IsAssignableFrom(q.GetType()))
                .Select(q => (IForm1099R)q)
                .ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            List<IForm1099R> items = ExtractOperableItems(forms);

            // Both entry points refuse to build a document when nothing printable remains after
            // filtering.
            if (items.Count == 0) { throw new System.Exception("No printable forms found"); }

            var allFormData = new List<List<FieldData>>();
            foreach (IForm1099R item in items) {
                // Casts to the concrete Form1099R because ToFieldData is called on that type.
                Form1099R form_1099_R = item as Form1099R;
                var formData = form_1099_R.ToFieldData();
                allFormData.Add(formData);
            }

            // The Original form kind selects the same-recipient layout, and every other kind
            // selects the consecutive-recipient layout.
            var data = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Original, parameters.DefaultData);

#pragma warning disable CS0618 // Type or member is obsolete
            var formsAssembly = Assembly.GetExecutingAssembly();
            var resource = formsAssembly.GetManifestResourceStream(RESOURCE_NAME);
            var pdf = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.DataOnly);
#pragma warning restore CS0618 // Type or member is obsolete
            foreach (var d in data) {
                pdf.ApplyDataToPage(d); // apply data to the page
            }

            // The generator saves to a path, so the output goes through a temporary file whose
            // bytes are copied into memory before deletion, letting the returned stream outlive
            // the file.
            var tempPath = Path.GetTempFileName();
            pdf.Save(tempPath);
            var memoryStream = new MemoryStream(File.ReadAllBytes(tempPath));
            // Rewinds the stream so callers read the PDF from its first byte.
            memoryStream.Position = 0;
            File.Delete(tempPath);

            return memoryStream;
        }

        public void Print(List<object> forms, PrintParameters parameters) {
            List<IForm1099R> items = ExtractOperableItems(forms);

            if (items.Count == 0) { throw new System.Exception("No printable forms found"); }

            var allFormData = new List<List<FieldData>>();
            foreach (IForm1099R item in items) {
                Form1099R form_1099_R = item as Form1099R;
                var formData = form_1099_R.ToFieldData();
                allFormData.Add(formData);
            }

            var data = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Original, parameters.DefaultData);

#pragma warning disable CS0618 // Type or member is obsolete
            var formsAssembly = Assembly.GetExecutingAssembly();
            var resource = formsAssembly.GetManifestResourceStream(RESOURCE_NAME);
            var pdf = new Generate(resource, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.DataOnly);
#pragma warning restore CS0618 // Type or member is obsolete
            foreach (var d in data) {
                pdf.ApplyDataToPage(d); // apply data to the page
            }

            // Unlike PrintToPDF, the filled pages are written to files that the renderer prints
            // using the pre-printed offsets.
            var tmpFiles = pdf.SaveToFiles();

            var renderer = new Render(tmpFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);

            renderer.PrintPdf();
        }

        /// <summary>
        /// Fills form data according to the specified layout parameters.
        /// </summary>
        /// <param name="data">List of form field data</param>
        /// <param name="numberOfFormsPerPage">Number of form copies per page</param>
        /// <param name="sameRecipientPerPage">If true, same recipient data repeated; otherwise each form gets next recipient</param>
        /// <returns>Complete list of form data arranged according to layout parameters</returns>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData) {
            // Each inner list of the result holds every field for one page.
            var result = new List<List<FieldData>>();

            if (sameRecipientPerPage) {
                // Each recipient gets numberOfFormsPerPage copies on the same page
                foreach (var recipientData in data) {
                    var pageData = new List<FieldData>();

                    // Add the recipient data numberOfFormsPerPage times
                    for (int i = 1; i <= numberOfFormsPerPage; i++) {
                        // Clone the field data for each copy
                        foreach (var field in recipientData) {
                            var clonedField = field.Clone();
                            // Only names containing "#" are numbered, so "Box1#" becomes "Box1#1"
                            // and "Box1#2" for the two copies, while other names repeat unchanged.
                            if (clonedField.Name.Contains("#")) {
                                clonedField.Name = clonedField.Name + i;
                            }
                            pageData.Add(clonedField);
                        }

                        // In this layout the whole default list is appended after each copy.
                        if (defaultData.Count > 0) {
                            pageData.AddRange(defaultData);
                        }
                    }

                    result.Add(pageData);
                }
            } else {
                // Each form gets the next recipient, wrapping when reaching the end
                int formNo = 1;
                var pageData = new List<FieldData>();
                foreach (var recipientData in data) {
                    foreach (var field in recipientData) {
                        var clonedField = field.Clone();
                        if (clonedField.Name.Contains("#")) {
                            clonedField.Name = clonedField.Name + formNo;
                        }
                        pageData.Add(clonedField);
                    }

                    if (defaultData.Count > 0) {
                        // Only defaults whose name ends with the current slot number are added, so
                        // slot 2 receives a field such as "Copy2".
                        var toAdd = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(toAdd);
                    }

                    // With three recipients and two slots, recipients one and two close page one,
                    // and formNo resets to 0 and then increments to 1, so recipient three starts
                    // slot 1 of page two.
                    if (formNo >= numberOfFormsPerPage) {
                        result.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }
                    formNo++;
                }

                // Keeps a trailing partial page, while an empty leftover after an exact fill is
                // skipped.
                if (pageData.Count > 0) {
                    result.Add(pageData);
                }
            }

            return result;

        }
    }
}
