/*
 * Fills a two-slot 1099-R PDF template and returns the result as a stream or prints it. Both
 * public methods keep the 1099-R objects from the input, convert each to field values, group those
 * into per-page lists with FillFormsData, and apply each list to a page through Generate. In
 * packing mode two forms share a page, while in same-recipient mode one form fills both slots of
 * its page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System.IO;


namespace FireFormPDF.Forms2026
{

	[FireFormInterfaces.FormType("1099-R")]
	[FireFormInterfaces.FormYear(2026)]
	[FireFormInterfaces.Print("5142-1099R-2026-OUTPUT.pdf")]
	public class Print_5142_1099R_2026_OUTPUT : IPrint, IPhysicalPrint
	{
		/// <summary>
		/// Manifest resource name of the embedded two-slot template; it has to match the resource
		/// compiled into this assembly.
		/// </summary>
		public const string RESOURCE_NAME = "30c255e3-26ca-4f1f-918f-5a8f21b54813";
		/// <summary>
		/// Two form slots per page; FillFormsData uses it both as the number of copies per form and
		/// as the size of a packed page.
		/// </summary>
		public const int FORMS_PER_PAGE = 2;

		/// <summary>
		/// Type filter on the runtime type: items implementing IForm1099R pass through in order,
		/// everything else is ignored.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects)
		{
			var wanted_type = typeof(IForm1099R);
			return objects.Where(q => wanted_type.IsAssignableFrom(q.GetType())).Select(q => (IForm1099R)q).ToList();
		}


		public System.IO.Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<IForm1099R> allForms = ExtractOperableItems(forms);
			// With no 1099-R items there is nothing to lay out, so the method throws before
			// loading the template.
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

			// Groups the forms into pages: with three forms, packing gives two pages (forms 1 and
			// 2, then form 3), while same-recipient mode gives three pages, each with one form in
			// both slots.
			List<List<FieldData>> filledData = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			
			var generator = new Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

						
			// Because the generator only saves to a path, the PDF is written to a temporary file,
			// copied into a MemoryStream, and the file deleted, so only the in-memory copy
			// remains.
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

			// Instead of returning a stream, the pages are written to files and Render prints them
			// with the pre-printed offset and size offset from the parameters.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
			
		}
		/// <summary>
		/// Produces one field list per page, suffixing each field name that contains "#" with the
		/// slot number it occupies so fields for slot 1 and slot 2 stay distinct.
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
							// The clone lets each slot get its own name, as the same source field
							// is reused for both slots; renaming the original would give "A#1" on
							// the first pass and "A#12" on the second.
							FieldData tmp = fd.Clone();
							if (tmp.Name.Contains("#"))
							{
								tmp.Name = tmp.Name + formNo.ToString();
							}
							pageData.Add(tmp);
						}
						// The full default list is added after each copy, so in this two-slot
						// layout every default appears twice on the page.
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
				// Packing mode: formNo runs 1, 2, 1, 2 across the input; with three forms, forms 1
				// and 2 fill page 1 and form 3 takes slot 1 of page 2.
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
						// Only the defaults whose names end in the current slot number join the
						// page, so each slot receives its own defaults.
						var formNoData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
						pageData.AddRange(formNoData);
					}


					// After slot 2 the page is stored and a new one started; formNo becomes 0 and
					// the increment below moves it to 1.
					if (formNo >= numberOfFormsPerPage)
					{
						ret.Add(pageData);
						formNo = 0;
						pageData = new List<FieldData>();
					}
					formNo++;
				}
				// Flushes a partial page: an odd number of forms leaves the last form alone in
				// slot 1, and that page is still emitted.
				if (pageData.Count > 0)
				{
					ret.Add(pageData);
				}
			}
			return ret;
		}

	}
}
