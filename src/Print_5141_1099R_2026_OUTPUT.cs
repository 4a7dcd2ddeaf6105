/*
 * Renders 1099-R data onto an embedded two-slot template, returning a PDF stream or sending pages
 * to a printer. Each entry point filters the input to IForm1099R items, converts each to
 * FieldData, lets FillFormsData lay them out two per page, and feeds each page to Generate in
 * order. The grouping depends on the FormKind in the parameters.
 */
using FireFormCode;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using FireFormPDF;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace FireFormPDF.Forms2026 {
    [FormType("1099-R")]
    [FormYear(2026)]
    [Print("5141-1099R-2026-OUTPUT.pdf")]
    public class Print_5141_1099R_2026_OUTPUT : IPrint , IPhysicalPrint {
		/// <summary>
		/// Embedded template name. A mismatch makes GetManifestResourceStream return null.
		/// </summary>
		public const string RESOURCE_NAME = "ea9ee1d5-f9a2-4e64-b8f7-b7d28d79179b" ;
		/// <summary>
		/// Two form slots per page. This sets both the "#" suffixes (1 and 2) and when a page
		/// counts as full.
		/// </summary>
		public const int FORMS_PER_PAGE = 2;

		/// <summary>
		/// Type test on each element keeps IForm1099R implementers and drops anything else; null
		/// elements throw.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects) {

			Type operableType = typeof(global::FireFormInterfaces.Forms2026.IForm1099R);
			return objects.Where(q => operableType.IsAssignableFrom(q.GetType()))
				.Select(q => (IForm1099R)q)
				.ToList();
        }

		public Stream PrintToPDF(List<Object> forms, PrintParameters parameters) {
			List<global::FireFormInterfaces.Forms2026.IForm1099R> operableItems = ExtractOperableItems(forms);

			if (operableItems.Count == 0) { throw new Exception("No printable forms found"); }

			List<List<FieldData>> allFormData = new List<List<FieldData>>();
			
			foreach (global::FireFormInterfaces.Forms2026.IForm1099R operableItem in operableItems) {
				// Only the concrete Form1099R passes the as-cast. Any other implementer becomes
				// null and fails at ToFieldData.
				FireFormData.Forms2026.Form1099R pocoItem = operableItem as FireFormData.Forms2026.Form1099R;
				List<FieldData> lData = pocoItem.ToFieldData();
				allFormData.Add(lData);
			}

			List<List<FieldData>> pages = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			Generate generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Overlay);

			foreach (List<FieldData> dataFields in pages) { generator.ApplyDataToPage(dataFields); }

            // The generator writes to disk, so the bytes are read back into memory and the
            // temporary file is removed before returning.
            string tempFileName = Path.GetTempFileName();
			generator.Save(tempFileName);

            MemoryStream ms = new MemoryStream(File.ReadAllBytes(tempFileName));
            ms.Position = 0;
            File.Delete(tempFileName);
            return ms;
		}

        public void Print(List<Object> forms, PrintParameters parameters) {
			List<global::FireFormInterfaces.Forms2026.IForm1099R> operableItems = ExtractOperableItems(forms);

			if (operableItems.Count == 0) { throw new Exception("No printable forms found"); }

			List<List<FieldData>> allFormData = new List<List<FieldData>>();
			
			foreach (global::FireFormInterfaces.Forms2026.IForm1099R operableItem in operableItems) {
				FireFormData.Forms2026.Form1099R pocoItem = operableItem as FireFormData.Forms2026.Form1099R;
				List<FieldData> lData = pocoItem.ToFieldData();
				allFormData.Add(lData);
			}

			List<List<FieldData>> pages = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			Generate generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Overlay);

			foreach (List<FieldData> dataFields in pages) { generator.ApplyDataToPage(dataFields); }

			// Printing saves the pages to files and hands them to Render along with the
			// pre-printed position and size offsets.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
		}

		/// <summary>
		/// Groups field lists into pages, cloning each field and appending the slot number to names
		/// that contain "#".
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,List<FieldData> defaultData) {

			List<List<FieldData>> lForms = new List<List<FieldData>>();
			
			// Same-recipient mode copies each form twice onto its own page: "A#" appears as "A#1"
			// and "A#2", and the full default list is added after each copy, so defaults appear
			// twice.
			if (sameRecipientPerPage) {
				foreach (List<FieldData> formData in data) {
					List<FieldData> lData = new List<FieldData>();
					for (int formNo=1;formNo<= numberOfFormsPerPage;formNo++) {
						foreach (FieldData originalField in formData) {
							FieldData adjustField = originalField.Clone();
							if (adjustField.Name.Contains("#")) { adjustField.Name = adjustField.Name + formNo.ToString(); }
							lData.Add(adjustField);
                        }
						if (defaultData.Count>0) { lData.AddRange(defaultData); }
                    }
					lForms.Add(lData);
                }
			} else {
					// Packing mode: consecutive forms share a page, with formNo as the slot being
					// filled.
					int formNo = 1;
					List<FieldData> lData = new List<FieldData>();
					foreach (List<FieldData> formData in data) {
						foreach (FieldData originalField in formData) {
                            FieldData adjustField = originalField.Clone();
                            if (adjustField.Name.Contains("#")) { adjustField.Name = adjustField.Name + formNo.ToString(); }
                            lData.Add(adjustField);
                        }
						if (defaultData.Count > 0) {
							// Only defaults whose names end in the current slot number are added,
							// e.g. "Y2" for slot 2.
							List<FieldData> adjustDefaults = defaultData.Where(q=>q.Name.EndsWith(formNo.ToString())).ToList();
							lData.AddRange(adjustDefaults); 
						}
						// After slot 2 the page is closed and formNo restarts at 1. For three
						// forms, forms 1 and 2 fill page one as slots 1 and 2, and form 3 starts
						// page two as slot 1.
						if (formNo>= numberOfFormsPerPage) { 
							lForms.Add(lData); 
							formNo = 0; 
							lData = new List<FieldData> (); 
						}
						formNo++;
                    }
					// Adds the half-filled last page, such as the page holding form 3 alone. A
					// page with no fields is dropped.
					if (lData.Count > 0) { lForms.Add(lData); }
            }

			return lForms;
		}
    }
}
