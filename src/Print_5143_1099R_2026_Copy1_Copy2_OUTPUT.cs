/*
 * Puts 1099-R data onto a two-slot PDF template and either returns the PDF as a stream or prints
 * it. Each public method filters the input to 1099-R forms, turns each into field values, lets
 * FillFormsData lay those into per-page lists, and applies each page through Generate. Packing
 * mode places two different forms on a page; same-recipient mode repeats one form in both slots.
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
	[FireFormInterfaces.Print("5143-1099R-2026-Copy1-Copy2-OUTPUT.pdf")]
	public class Print_5143_1099R_2026_Copy1_Copy2_OUTPUT : IPrint, IPhysicalPrint
	{
		/// <summary>
		/// Manifest resource name of the embedded two-slot template used by both public methods; it
		/// must match the embedded resource exactly.
		/// </summary>
		public const string RESOURCE_NAME = "cd75d755-9913-420f-b6d7-8597e37bdfcc";
		/// <summary>
		/// Each page carries two form slots; FillFormsData uses this as the copy count per form in
		/// same-recipient mode and as the page size when packing.
		/// </summary>
		public const int FORMS_PER_PAGE = 2;

		/// <summary>
		/// Keeps, in order, every object whose runtime type implements IForm1099R and leaves out
		/// all others.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects)
		{
			var wanted_type = typeof(IForm1099R);
			return objects.Where(q => wanted_type.IsAssignableFrom(q.GetType())).Select(q => (IForm1099R)q).ToList();
		}


		public System.IO.Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<IForm1099R> allForms = ExtractOperableItems(forms);
			// An input with no 1099-R forms ends the call here with an exception, before the
			// template is read.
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

			// Lays forms onto pages: four forms give two pages when packed (1 and 2, then 3 and 4)
			// and four pages in same-recipient mode, with each form filling both slots of its own
			// page.
			List<List<FieldData>> filledData = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			
			var generator = new Forms2026.Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

						
			// The generator saves to a file path, so the PDF is saved to a temporary file, loaded
			// into a MemoryStream, and the file removed, leaving only the copy in memory.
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

			var generator = new Forms2026.Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

			// For printing, the generator's pages go to files, and Render prints them with the
			// pre-printed offset and size offset taken from the parameters.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
			
		}
		/// <summary>
		/// Builds one field list per page; field names containing "#" get the slot number appended,
		/// so identical fields in slot 1 and slot 2 stay apart.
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
							// Cloning is needed because each source field is used once per slot;
							// renaming it directly would change the form's data and turn "A#1"
							// into "A#12" on the second slot.
							FieldData tmp = fd.Clone();
							if (tmp.Name.Contains("#"))
							{
								tmp.Name = tmp.Name + formNo.ToString();
							}
							pageData.Add(tmp);
						}
						// Same-recipient mode adds the whole default list after each copy, so on
						// this two-slot page each default is added twice.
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
				// formNo holds the slot for the next form and cycles 1, 2, 1, 2; with five forms,
				// pages hold forms 1–2 and 3–4, and form 5 sits alone in slot 1 of a third page.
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
						// Takes only the defaults whose names end with the current slot number,
						// pairing slot-specific defaults with the form in that slot.
						var formNoData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
						pageData.AddRange(formNoData);
					}


					// Filling slot 2 closes the page; formNo is set to 0 so the increment that
					// follows starts the next page at slot 1.
					if (formNo >= numberOfFormsPerPage)
					{
						ret.Add(pageData);
						formNo = 0;
						pageData = new List<FieldData>();
					}
					formNo++;
				}
				// After the loop, a page holding only a slot 1 form, as with an odd form count, is
				// still added so its form is not dropped.
				if (pageData.Count > 0)
				{
					ret.Add(pageData);
				}
			}
			return ret;
		}

	}
}
