/*
 * Fills an embedded 1099-R PDF template with form data, then either returns the filled PDF as a
 * stream or sends it to a printer. Both public methods take the same path: ExtractOperableItems
 * keeps the 1099-R objects, each form becomes a list of field values, FillFormsData groups those
 * lists into one list per page, and a Generate instance applies each page. With one form per page
 * here, every input form produces its own page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;


namespace FireFormPDF.Forms2026
{

	[FireFormInterfaces.FormType("1099-R")]
	[FireFormInterfaces.FormYear(2026)]
	[FireFormInterfaces.Print("Copy2-1099R-2026-FrVwng.pdf")]
	public class PrintCopy2_1099R_2026_FrVwng : IPrint, IPhysicalPrint
	{
		/// <summary>
		/// Manifest resource name of the blank template this class fills; it must match a resource
		/// embedded in this assembly.
		/// </summary>
		public const string RESOURCE_NAME = "3c41cfe2-6761-41a6-b4bd-9918aa6e4d8c";
		/// <summary>
		/// Number of form slots on one template page; at 1, FillFormsData closes a page after every
		/// form.
		/// </summary>
		public const int FORMS_PER_PAGE = 1;

		/// <summary>
		/// Keeps only objects whose runtime type implements IForm1099R, in their original order, so
		/// other kinds of form in the same list are skipped rather than rejected.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects)
		{
			var wanted_type = typeof(IForm1099R);
			return objects.Where(q => wanted_type.IsAssignableFrom(q.GetType())).Select(q => (IForm1099R)q).ToList();
		}


		public System.IO.Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<IForm1099R> allForms = ExtractOperableItems(forms);
			// If nothing in the list is a 1099-R, the method stops here, before the template is
			// loaded.
			if (allForms.Count == 0)
			{
				throw new Exception("No printable forms found");
			}

			List<List<FieldData>> allFormData = new List<List<FieldData>>();

			foreach (var form in allForms)
			{
				FireFormData.Forms2026.Form1099R _1099_RData = form as FireFormData.Forms2026.Form1099R;
				List<FieldData> formData = _1099_RData.ToFieldData();
				allFormData.Add(formData);
			}

			// Turns the per-form field lists into per-page lists; the FormKind test chooses
			// between repeating each form across its page and packing forms one after another.
			List<List<FieldData>> filledData = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			
			var generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

			

			// The generator saves to a path, so the PDF passes through a temporary file whose
			// bytes are copied into memory before the file is deleted, and the caller gets a
			// stream with no file left behind.
			string tempFile = Path.GetTempFileName();
			generator.Save(tempFile);
			var ret = new MemoryStream(System.IO.File.ReadAllBytes(tempFile));			
			ret.Position = 0;
			File.Delete(tempFile);

			

			return ret;
			
		}

		public void Print(List<object> forms, PrintParameters parameters)
		{
			List<IForm1099R> allForms = ExtractOperableItems(forms);
			if (allForms.Count == 0)
			{
				throw new Exception("No printable forms found");
			}

			List<List<FieldData>> allFormData = new List<List<FieldData>>();

			foreach (var form in allForms)
			{
				FireFormData.Forms2026.Form1099R _1099_RData = form as FireFormData.Forms2026.Form1099R;
				List<FieldData> formData = _1099_RData.ToFieldData();
				allFormData.Add(formData);
			}

			List<List<FieldData>> filledData = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			var generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

			// Unlike PrintToPDF, the pages are saved to files and handed to Render with the
			// pre-printed position and size offsets from the parameters.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
			
		}
		/// <summary>
		/// Builds one field list per output page, either by copying each form into every slot of
		/// its own page or by filling slots with successive forms.
		/// </summary>
		private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
		{
			List<List<FieldData>> ret = new List<List<FieldData>>();
			if (sameRecipientPerPage)
			{
				foreach (var item in data)
				{
					List<FieldData> pageData = new List<FieldData>();
					for (Int32 formNo = 1; formNo <= numberOfFormsPerPage; formNo++)
					{
						foreach (FieldData fd in item)
						{
							// Each field is cloned before renaming because the same source field
							// is reused for every copy; renaming in place would change the form's
							// own data and stack suffixes, so "A#" would become "A#1" and then
							// "A#12".
							FieldData tmp = fd.Clone();
							if (tmp.Name.Contains("#"))
							{
								tmp.Name = tmp.Name + formNo.ToString();
							}
							pageData.Add(tmp);
						}
						// In this mode the whole default list is appended after every copy, so
						// with more than one slot the same defaults appear more than once on a
						// page.
						if (defaultData.Count > 0)
						{
							pageData.AddRange(defaultData);
						}
					}

					ret.Add(pageData);
				}
			}
			else
			{
				// Packing mode: formNo is the slot the current form takes, counting from 1 to
				// numberOfFormsPerPage; with one slot here it is always 1 and each form gets its
				// own page.
				Int32 formNo = 1;
				List<FieldData> pageData = new List<FieldData>();
				foreach (var item in data)
				{
					foreach (FieldData fd in item)
					{
						FieldData tmp = fd.Clone();
						if (tmp.Name.Contains("#"))
						{
							tmp.Name = tmp.Name + formNo.ToString();

						}
						pageData.Add(tmp);
					}
					if (defaultData.Count > 0)
					{
						// Only defaults whose names end in the current slot number are added, so
						// each slot receives its own set.
						var formNoData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
						pageData.AddRange(formNoData);
					}


					// Once the last slot is filled the page is stored; formNo is reset to 0 so the
					// increment below begins the next page at slot 1.
					if (formNo >= numberOfFormsPerPage)
					{
						ret.Add(pageData);
						formNo = 0;
						pageData = new List<FieldData>();
					}
					formNo++;
				}
				// A partly filled page left after the loop is still emitted; with one slot per
				// page the list is empty at this point, so nothing is added.
				if (pageData.Count > 0)
				{
					ret.Add(pageData);
				}
			}
			return ret;
		}

	}
}
