/*
 * Produces 1099-R pages from a second embedded template, either as an in-memory PDF stream or as a
 * print job. Forms are picked out of the input by type, flattened to FieldData lists, grouped into
 * pages by FillFormsData, and applied page by page to the template through Generate.
 * FORMS_PER_PAGE is 0 here, which shapes the grouping traced below.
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
    [Print("5141-1099R-2026-Backer.pdf")]
    public class Print_5141_1099R_2026_Backer : IPrint , IPhysicalPrint {
		/// <summary>
		/// Must name an embedded resource exactly; an unknown name makes GetManifestResourceStream
		/// return null.
		/// </summary>
		public const string RESOURCE_NAME = "f180d139-96aa-4247-9728-c7caad9fe593" ;
		public const int FORMS_PER_PAGE = 0;

		/// <summary>
		/// Keeps objects whose runtime type implements IForm1099R and silently skips the rest; a
		/// null entry throws at GetType.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects) {

			Type operableType = typeof(global::FireFormInterfaces.Forms2026.IForm1099R);
			return objects.Where(q => operableType.IsAssignableFrom(q.GetType()))
				.Select(q => (IForm1099R)q)
				.ToList();
        }

		public Stream PrintToPDF(List<Object> forms, PrintParameters parameters) {
			List<global::FireFormInterfaces.Forms2026.IForm1099R> operableItems = ExtractOperableItems(forms);

			// Fails before any template work when the input has no 1099-R items.
			if (operableItems.Count == 0) { throw new Exception("No printable forms found"); }

			List<List<FieldData>> allFormData = new List<List<FieldData>>();
			
			foreach (global::FireFormInterfaces.Forms2026.IForm1099R operableItem in operableItems) {
				// The cast requires the concrete Form1099R type. Another implementation gives
				// null, and the next call throws.
				FireFormData.Forms2026.Form1099R pocoItem = operableItem as FireFormData.Forms2026.Form1099R;
				List<FieldData> lData = pocoItem.ToFieldData();
				allFormData.Add(lData);
			}

			// The FormKind flag picks the grouping mode. DefaultData is merged into the pages by
			// FillFormsData.
			List<List<FieldData>> pages = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			Generate generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Overlay);

			foreach (List<FieldData> dataFields in pages) { generator.ApplyDataToPage(dataFields); }

            // The PDF is saved to a temporary file, copied into a MemoryStream and then deleted.
            // The stream is rewound and handed to the caller.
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

			// Instead of one PDF, the pages are saved as files and printed by Render with the
			// offsets for pre-printed stock.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
		}

		/// <summary>
		/// Builds page field lists. A name containing "#" gets the slot number appended, so "A#"
		/// becomes "A#1" in slot 1. Fields are cloned before renaming.
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,List<FieldData> defaultData) {

			List<List<FieldData>> lForms = new List<List<FieldData>>();
			
			if (sameRecipientPerPage) {
				foreach (List<FieldData> formData in data) {
					List<FieldData> lData = new List<FieldData>();
					// With 0 slots this loop body never runs, so each form contributes an empty
					// field list as its page.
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
					// Packing mode: formNo is the current slot and lData the page being filled.
					int formNo = 1;
					List<FieldData> lData = new List<FieldData>();
					foreach (List<FieldData> formData in data) {
						foreach (FieldData originalField in formData) {
                            FieldData adjustField = originalField.Clone();
                            if (adjustField.Name.Contains("#")) { adjustField.Name = adjustField.Name + formNo.ToString(); }
                            lData.Add(adjustField);
                        }
						if (defaultData.Count > 0) {
							// Defaults are kept only if their name ends in the current slot
							// number.
							List<FieldData> adjustDefaults = defaultData.Where(q=>q.Name.EndsWith(formNo.ToString())).ToList();
							lData.AddRange(adjustDefaults); 
						}
						// With 0 slots the test holds after every form: each form closes its own
						// page with "#" fields suffixed "1", and formNo returns to 1.
						if (formNo>= numberOfFormsPerPage) { 
							lForms.Add(lData); 
							formNo = 0; 
							lData = new List<FieldData> (); 
						}
						formNo++;
                    }
					// With 0 slots every page was closed in the loop, so this adds nothing.
					if (lData.Count > 0) { lForms.Add(lData); }
            }

			return lForms;
		}
    }
}
