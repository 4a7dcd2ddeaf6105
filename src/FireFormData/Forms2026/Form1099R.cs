/*
 * Holds one 1099-R form of 2026 as nullable properties and turns it into the flat name/value list
 * that a PDF layout fills. ToFieldData goes through the properties in groups (text, amounts,
 * flags, whole numbers, date) and formats each one with the invariant culture, so the output does
 * not depend on the machine's locale. Every entry is built by the shared Field helper. Field adds
 * the "#" that precedes a slot number and maps a missing value to empty text. The class keeps no
 * state beyond its properties, and the same object is read from JSON, passed to the data plug-in
 * and printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;

namespace FireFormData.Forms2026
{
   /// <summary>
   /// Implements IForm1099R member for member; ToFieldData is the only addition.
   /// </summary>
   public class Form1099R : IForm1099R
   {
      /// <summary>
      /// Id is the only property left out of ToFieldData, so it never reaches a PDF field.
      /// </summary>
      public long Id { get; set; }
      /// <summary>
      /// Text properties go to the PDF unchanged; a null becomes an empty field.
      /// </summary>
      public string Account_number_ { get; set; }
      public string Distribution_codes1_ { get; set; }
      /// <summary>
      /// ToFieldData does not decrypt, so the PDF gets whatever text this property holds.
      /// </summary>
      public string PAYERS_TIN_ { get; set; }
      public string PAYERS_city_ { get; set; }
      public string PAYERS_contact_name_ { get; set; }
      public string PAYERS_country_ { get; set; }
      public string PAYERS_firstname_ { get; set; }
      public string PAYERS_lastname_ { get; set; }
      public string PAYERS_name_1_ { get; set; }
      public string PAYERS_postal_code_ { get; set; }
      public string PAYERS_state_ { get; set; }
      public string PAYERS_street_address_1_ { get; set; }
      public string PAYERS_street_address_2_ { get; set; }
      public string PAYERS_telephone_no_ { get; set; }
      public string Payers_email_ { get; set; }
      public string RECIPIENTS_TIN_ { get; set; }
      public string RECIPIENTS_ZIP_ { get; set; }
      public string RECIPIENTS_businessname_ { get; set; }
      public string RECIPIENTS_city_ { get; set; }
      public string RECIPIENTS_country_ { get; set; }
      public string RECIPIENTS_first_name_ { get; set; }
      public string RECIPIENTS_last_name_ { get; set; }
      public string RECIPIENTS_middle_ { get; set; }
      public string RECIPIENTS_state_ { get; set; }
      public string RECIPIENTS_street_address_1_ { get; set; }
      public string RECIPIENTS_street_address_2_ { get; set; }
      public string RECIPIENTS_suffix_ { get; set; }
      public string Recipient_email_ { get; set; }
      public string Recipient_phone_ { get; set; }
      public string StatePayers_state_a1_ { get; set; }
      public string StatePayers_state_b1_ { get; set; }
      public string State_No_a_ { get; set; }
      public string State_No_b_ { get; set; }
      public string name_of_locality_a_ { get; set; }
      public string name_of_locality_b_ { get; set; }
      /// <summary>
      /// Amounts print with exactly two decimals and no thousands separator, rounded when longer:
      /// 1234.5 gives "1234.50", 1234.567 gives "1234.57" and -5 gives "-5.00". A null amount
      /// leaves the field empty, while 0 prints "0.00".
      /// </summary>
      public decimal? Amt_allocable_IRR_ { get; set; }
      public decimal? Capital_gain_ { get; set; }
      public decimal? Earnings_on_excess_contrib_ { get; set; }
      public decimal? Employee_contributions_ { get; set; }
      public decimal? Federal_income_ { get; set; }
      public decimal? Gross_distribution_ { get; set; }
      public decimal? Local_tax_withheld_a_ { get; set; }
      public decimal? Local_tax_withheld_b_ { get; set; }
      public decimal? Net_unrealized_appreciation_ { get; set; }
      public decimal? Other_ { get; set; }
      public decimal? State_distribution_a_ { get; set; }
      public decimal? State_distribution_b_ { get; set; }
      public decimal? State_tax_withheld_a_ { get; set; }
      public decimal? State_tax_withheld_b_ { get; set; }
      public decimal? Taxable_amount_ { get; set; }
      public decimal? Total_employee_contributions_ { get; set; }
      public decimal? local_distribution_a_ { get; set; }
      public decimal? local_distribution_b_ { get; set; }
      /// <summary>
      /// Flags print "X" only when true; false and null both give an empty field, so a printed form
      /// cannot tell them apart.
      /// </summary>
      public bool? CORRECTED_ { get; set; }
      public bool? FATCA_filiing_requirement_ { get; set; }
      public bool? IRA_SEP_Simple_ { get; set; }
      public bool? State_filing_a_ { get; set; }
      public bool? State_filing_b_ { get; set; }
      public bool? Taxable_amount_notDetermined_ { get; set; }
      public bool? Total_distribution_ { get; set; }
      public bool? Trump_account_ { get; set; }
      public bool? VOID_ { get; set; }
      /// <summary>
      /// Whole numbers print as bare digits, for example 25 gives "25", with no percent sign added.
      /// </summary>
      public int? Other_percentage_ { get; set; }
      /// <summary>
      /// These properties are int?, so a percentage such as 12.5 cannot be stored.
      /// </summary>
      public int? Percentage_of_distribution_ { get; set; }
      public int? _1styear_desig_RothContrib_ { get; set; }
      /// <summary>
      /// Only the date part is printed, month first as MM/dd/yyyy with zero-padded month and day,
      /// so any time of day is dropped.
      /// </summary>
      public DateTime? Date_of_PMT_ { get; set; }

      /// <summary>
      /// One field a property but Id, named "&lt;Property&gt;#" so that a layout can add its slot
      /// number. Amounts have two decimals, dates are MM/dd/yyyy, a true flag is "X", null is empty.
      /// </summary>
      public List<FieldData> ToFieldData()
      {
         // Builds one entry for each of the 66 properties except Id: 35 text, 18 amounts, 9 flags,
         // 3 whole numbers and 1 date. The names are string literals copied from the property
         // names, so renaming or adding a property needs a matching edit here, or that field stays
         // off the PDF. The order of the list does not matter to Generate.ApplyDataToPage, which
         // sets fields by name and skips names the template lacks.
         return new List<FieldData>
         {
            Field("Account_number_", Account_number_),
            Field("Distribution_codes1_", Distribution_codes1_),
            Field("PAYERS_TIN_", PAYERS_TIN_),
            Field("PAYERS_city_", PAYERS_city_),
            Field("PAYERS_contact_name_", PAYERS_contact_name_),
            Field("PAYERS_country_", PAYERS_country_),
            Field("PAYERS_firstname_", PAYERS_firstname_),
            Field("PAYERS_lastname_", PAYERS_lastname_),
            Field("PAYERS_name_1_", PAYERS_name_1_),
            Field("PAYERS_postal_code_", PAYERS_postal_code_),
            Field("PAYERS_state_", PAYERS_state_),
            Field("PAYERS_street_address_1_", PAYERS_street_address_1_),
            Field("PAYERS_street_address_2_", PAYERS_street_address_2_),
            Field("PAYERS_telephone_no_", PAYERS_telephone_no_),
            Field("Payers_email_", Payers_email_),
            Field("RECIPIENTS_TIN_", RECIPIENTS_TIN_),
            Field("RECIPIENTS_ZIP_", RECIPIENTS_ZIP_),
            Field("RECIPIENTS_businessname_", RECIPIENTS_businessname_),
            Field("RECIPIENTS_city_", RECIPIENTS_city_),
            Field("RECIPIENTS_country_", RECIPIENTS_country_),
            Field("RECIPIENTS_first_name_", RECIPIENTS_first_name_),
            Field("RECIPIENTS_last_name_", RECIPIENTS_last_name_),
            Field("RECIPIENTS_middle_", RECIPIENTS_middle_),
            Field("RECIPIENTS_state_", RECIPIENTS_state_),
            Field("RECIPIENTS_street_address_1_", RECIPIENTS_street_address_1_),
            Field("RECIPIENTS_street_address_2_", RECIPIENTS_street_address_2_),
            Field("RECIPIENTS_suffix_", RECIPIENTS_suffix_),
            Field("Recipient_email_", Recipient_email_),
            Field("Recipient_phone_", Recipient_phone_),
            Field("StatePayers_state_a1_", StatePayers_state_a1_),
            Field("StatePayers_state_b1_", StatePayers_state_b1_),
            Field("State_No_a_", State_No_a_),
            Field("State_No_b_", State_No_b_),
            Field("name_of_locality_a_", name_of_locality_a_),
            Field("name_of_locality_b_", name_of_locality_b_),
            Field("Amt_allocable_IRR_", Amt_allocable_IRR_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Capital_gain_", Capital_gain_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Earnings_on_excess_contrib_", Earnings_on_excess_contrib_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Employee_contributions_", Employee_contributions_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Federal_income_", Federal_income_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Gross_distribution_", Gross_distribution_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Local_tax_withheld_a_", Local_tax_withheld_a_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Local_tax_withheld_b_", Local_tax_withheld_b_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Net_unrealized_appreciation_", Net_unrealized_appreciation_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Other_", Other_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("State_distribution_a_", State_distribution_a_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("State_distribution_b_", State_distribution_b_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("State_tax_withheld_a_", State_tax_withheld_a_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("State_tax_withheld_b_", State_tax_withheld_b_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Taxable_amount_", Taxable_amount_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("Total_employee_contributions_", Total_employee_contributions_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("local_distribution_a_", local_distribution_a_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("local_distribution_b_", local_distribution_b_?.ToString("0.00", CultureInfo.InvariantCulture)),
            Field("CORRECTED_", CORRECTED_ == true ? "X" : null),
            Field("FATCA_filiing_requirement_", FATCA_filiing_requirement_ == true ? "X" : null),
            Field("IRA_SEP_Simple_", IRA_SEP_Simple_ == true ? "X" : null),
            Field("State_filing_a_", State_filing_a_ == true ? "X" : null),
            Field("State_filing_b_", State_filing_b_ == true ? "X" : null),
            Field("Taxable_amount_notDetermined_", Taxable_amount_notDetermined_ == true ? "X" : null),
            Field("Total_distribution_", Total_distribution_ == true ? "X" : null),
            Field("Trump_account_", Trump_account_ == true ? "X" : null),
            Field("VOID_", VOID_ == true ? "X" : null),
            Field("Other_percentage_", Other_percentage_?.ToString(CultureInfo.InvariantCulture)),
            Field("Percentage_of_distribution_", Percentage_of_distribution_?.ToString(CultureInfo.InvariantCulture)),
            Field("_1styear_desig_RothContrib_", _1styear_desig_RothContrib_?.ToString(CultureInfo.InvariantCulture)),
            Field("Date_of_PMT_", Date_of_PMT_?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)),
         };
      }

      /// <summary>
      /// Appends "#" to the name and turns null into an empty string, so every listed field is
      /// written even when unset: Field("VOID_", null) gives Name "VOID_#" and Value "".
      /// </summary>
      private static FieldData Field(string name, string value)
      {
         // Because an empty value is still set, a template field that shares the name is
         // overwritten with empty text rather than keeping what it held.
         return new FieldData { Name = name + "#", Value = value ?? string.Empty };
      }
   }
}
