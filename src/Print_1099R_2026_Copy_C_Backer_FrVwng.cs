/*
 * Fills an embedded 1099-R PDF template with form data and either returns the result as an
 * in-memory PDF or prints it. PrintToPDF and Print share one path: ExtractOperableItems keeps the
 * 1099-R items, each one becomes a FieldData list, FillFormsData groups those lists into one list
 * per page, and a Generate instance applies each page to the template. With FORMS_PER_PAGE at 1,
 * each form gets its own page.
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
    [Print("1099R-2026-Copy C-Backer-FrVwng.pdf")]
    public class Print_1099R_2026_Copy_C_Backer_FrVwng : IPrint , IPhysicalPrint {
		/// <summary>
		/// Manifest resource name of the template. It must match the embedded name exactly, or
		/// GetManifestResourceStream returns null.
		/// </summary>
		public const string RESOURCE_NAME = "e9c6161b-7808-4560-967b-2ca41566ab81" ;
		public const int FORMS_PER_PAGE = 1;

		/// <summary>
		/// Filters by runtime type, so other objects are dropped without error. A null element
		/// would throw at GetType.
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
				// Items must be the concrete Form1099R class. For any other IForm1099R
				// implementation the as-cast yields null and ToFieldData throws.
				FireFormData.Forms2026.Form1099R pocoItem = operableItem as FireFormData.Forms2026.Form1099R;
				List<FieldData> lData = pocoItem.ToFieldData();
				allFormData.Add(lData);
			}

			// SameRecipientPerPage repeats each form in every slot of its page. Any other FormKind
			// packs consecutive forms into the slots.
			List<List<FieldData>> pages = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			Generate generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Overlay);

			foreach (List<FieldData> dataFields in pages) { generator.ApplyDataToPage(dataFields); }

            // The generator saves to a path, so the PDF goes through a temporary file that is read
            // back into memory and then deleted. The caller owns the returned stream.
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

			// Print writes the pages to files and passes their paths to Render, which uses the
			// pre-printed stock offsets from the parameters.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
		}

		/// <summary>
		/// Returns one FieldData list per page. A name containing "#" gets the slot number
		/// appended, so "A#" in slot 1 becomes "A#1". Clones keep the caller's lists unchanged.
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,List<FieldData> defaultData) {

			List<List<FieldData>> lForms = new List<List<FieldData>>();
			
			// With one slot, each form yields one page holding its fields, suffixed "1", followed
			// by the full default list.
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
					int formNo = 1;
					List<FieldData> lData = new List<FieldData>();
					foreach (List<FieldData> formData in data) {
						foreach (FieldData originalField in formData) {
                            FieldData adjustField = originalField.Clone();
                            if (adjustField.Name.Contains("#")) { adjustField.Name = adjustField.Name + formNo.ToString(); }
                            lData.Add(adjustField);
                        }
						if (defaultData.Count > 0) {
							// Only defaults whose names end in the slot number are added, so slot
							// 1 takes "Y1" but not "Y2".
							List<FieldData> adjustDefaults = defaultData.Where(q=>q.Name.EndsWith(formNo.ToString())).ToList();
							lData.AddRange(adjustDefaults); 
						}
						// A full page is closed. formNo is set to 0 so the increment below
						// restarts it at 1. With one slot, three forms give three pages.
						if (formNo>= numberOfFormsPerPage) { 
							lForms.Add(lData); 
							formNo = 0; 
							lData = new List<FieldData> (); 
						}
						formNo++;
                    }
					// With one slot, every page is already closed inside the loop, so lData is
					// empty here and nothing more is added.
					if (lData.Count > 0) { lForms.Add(lData); }
            }

			return lForms;
		}
    }
}
