/*
 * Produces the back-side template for 1099-R data, either as an in-memory PDF or as a print job.
 * Each public method filters the input to 1099-R forms, converts every form to field values,
 * groups them into pages with FillFormsData, and applies each page to the template through
 * Generate. One form fills each page, so input forms and output pages match one to one.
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
	[FireFormInterfaces.Print("1099R-2026-Backer-FrVwng.pdf")]
	public class Print_1099R_2026_Backer_FrVwng : IPrint, IPhysicalPrint
	{
		/// <summary>
		/// Name under which the blank back template is embedded as a manifest resource;
		/// GetManifestResourceStream loads it by this exact string.
		/// </summary>
		public const string RESOURCE_NAME = "844434b3-5634-4b22-b442-7c973bee190a";
		/// <summary>
		/// Slots per page; the value 1 makes both paging modes yield one page per form.
		/// </summary>
		public const int FORMS_PER_PAGE = 1;

		/// <summary>
		/// Filters on the runtime type, so any object implementing IForm1099R is kept, in input
		/// order, and anything else is silently dropped.
		/// </summary>
		public List<IForm1099R> ExtractOperableItems(List<Object> objects)
		{
			var wanted_type = typeof(IForm1099R);
			return objects.Where(q => wanted_type.IsAssignableFrom(q.GetType())).Select(q => (IForm1099R)q).ToList();
		}


		public System.IO.Stream PrintToPDF(List<object> forms, PrintParameters parameters)
		{
			List<IForm1099R> allForms = ExtractOperableItems(forms);
			// No 1099-R items means no pages, so the call fails before any template or temporary
			// file is touched.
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

			// Field lists per form become field lists per page; the FormKind comparison picks the
			// repeat-per-page mode or the sequential packing mode.
			List<List<FieldData>> filledData = FillFormsData(allFormData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

			var assembly = Assembly.GetExecutingAssembly();
			Stream pdfTemplate = assembly.GetManifestResourceStream(RESOURCE_NAME);

			
			var generator = new Forms2026.Generate(pdfTemplate, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Physical);
			foreach (var item in filledData)
			{
				generator.ApplyDataToPage(item);
			}

						
			// Save needs a file path, so the output goes to a temporary file, is read back fully
			// into a MemoryStream, and the file is removed before the stream is returned.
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

			// For printing, the generator writes its pages as files, and Render prints them using
			// the pre-printed offset and size offset taken from the parameters.
			List<string> files = generator.SaveToFiles();

			Render printer = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
			printer.PrintPdf();
			
		}
		/// <summary>
		/// Returns one list of field values per page; the sameRecipientPerPage flag decides whether
		/// a form is repeated across the slots of a page or forms are laid into slots in turn.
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
							// Cloning keeps the renaming off the original field, which is needed
							// because the same field object is visited once per slot; without it a
							// second pass would turn "A#1" into "A#12".
							FieldData tmp = fd.Clone();
							if (tmp.Name.Contains("#"))
							{
								tmp.Name = tmp.Name + formNo.ToString();
							}
							pageData.Add(tmp);
						}
						// Here the full default list goes in after each copy rather than just the
						// entries for one slot.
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
				// Sequential mode tracks the slot number in formNo; since a page has one slot
				// here, each form is numbered 1 and closes its page at once.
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
						// Picks the defaults whose names end with the slot number, so a default
						// meant for slot 1 lands beside the form in slot 1.
						var formNoData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
						pageData.AddRange(formNoData);
					}


					// A full page is saved and a fresh list begun; formNo drops to 0 so that the
					// increment just below starts again at slot 1.
					if (formNo >= numberOfFormsPerPage)
					{
						ret.Add(pageData);
						formNo = 0;
						pageData = new List<FieldData>();
					}
					formNo++;
				}
				// Emits the last page if it holds any fields; with one slot per page every page is
				// already emitted inside the loop.
				if (pageData.Count > 0)
				{
					ret.Add(pageData);
				}
			}
			return ret;
		}

	}
}
