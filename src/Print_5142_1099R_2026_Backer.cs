/*
 * Fills a 1099-R template embedded in the assembly and delivers it as a PDF stream or a physical
 * print. Input objects are narrowed to 1099-R forms, converted to FieldData, grouped into pages by
 * FillFormsData, then applied to the template one page at a time. Because FORMS_PER_PAGE is 0, the
 * grouping follows the zero-slot paths traced below.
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
    [Print("5142-1099R-2026-Backer.pdf")]
    public class Print_5142_1099R_2026_Backer : IPrint , IPhysicalPrint {
		/// <summary>
		/// Name of the embedded template resource. If no resource has this name,
		/// GetManifestResourceStream returns null.
		/// </summary>
		public const string RESOURCE_NAME = "c9269e85-cbf9-4409-b576-3d7c3b2d8cb6" ;
		public const int FORMS_PER_PAGE = 0;

		/// <summary>
		/// Keeps only objects implementing IForm1099R, so unrelated inputs are ignored; a null
		/// entry throws.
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
				// Each item must be the concrete Form1099R. Otherwise the as-cast yields null and
				// ToFieldData throws.
				FireFormData.Forms2026.Form1099R pocoItem = operableItem as FireFormData.Forms2026.Form1099R;
				List<FieldData> lData = pocoItem.ToFieldData();
				allFormData.Add(lData);
			}

			List<List<FieldData>> pages = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			Generate generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Overlay);

			foreach (List<FieldData> dataFields in pages) { generator.ApplyDataToPage(dataFields); }

            // Output goes through a temporary file: it is saved, read into memory and then
            // deleted. The caller receives the stream at position 0 and must dispose of it.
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

			// Pages are written to files whose paths go to Render, which prints them using the
			// pre-printed offsets.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
		}

		/// <summary>
		/// Builds one FieldData list per page. It clones fields and adds the slot number to names
		/// containing "#", e.g. "A#" becomes "A#1".
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,List<FieldData> defaultData) {

			List<List<FieldData>> lForms = new List<List<FieldData>>();
			
			if (sameRecipientPerPage) {
				foreach (List<FieldData> formData in data) {
					List<FieldData> lData = new List<FieldData>();
					// With numberOfFormsPerPage at 0 the loop is skipped, leaving an empty page
					// list for each form.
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
					// formNo tracks the slot on the page being filled in packing mode.
					int formNo = 1;
					List<FieldData> lData = new List<FieldData>();
					foreach (List<FieldData> formData in data) {
						foreach (FieldData originalField in formData) {
                            FieldData adjustField = originalField.Clone();
                            if (adjustField.Name.Contains("#")) { adjustField.Name = adjustField.Name + formNo.ToString(); }
                            lData.Add(adjustField);
                        }
						if (defaultData.Count > 0) {
							// Adds only the defaults whose names end with the slot number.
							List<FieldData> adjustDefaults = defaultData.Where(q=>q.Name.EndsWith(formNo.ToString())).ToList();
							lData.AddRange(adjustDefaults); 
						}
						// Since 0 slots make this true after every form, each form becomes its own
						// page, suffixed "1", and formNo goes back to 1.
						if (formNo>= numberOfFormsPerPage) { 
							lForms.Add(lData); 
							formNo = 0; 
							lData = new List<FieldData> (); 
						}
						formNo++;
                    }
					// Nothing remains here when there are 0 slots, because each page was already
					// added inside the loop.
					if (lData.Count > 0) { lForms.Add(lData); }
            }

			return lForms;
		}
    }
}
