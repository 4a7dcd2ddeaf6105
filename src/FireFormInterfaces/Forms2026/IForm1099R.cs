/*
 * Declares the fields of one 1099-R form of 2026 as read-write properties, which Form1099R
 * implements one for one. Apart from Id, every member is a string or a nullable value, so an unset
 * amount, flag, count or date stays distinct from zero, false or any real value.
 */
using System;

namespace FireFormInterfaces.Forms2026
{
   /// <summary>One 1099-R form of 2026; Id is chosen by the caller.</summary>
   public interface IForm1099R
   {
      /// <summary>
      /// Id is a non-nullable long, 0 when unset; the host's select and delete build forms that
      /// carry only this value.
      /// </summary>
      long Id { get; set; }
      /// <summary>
      /// Text fields take any string, including null; no length or format is enforced here.
      /// </summary>
      string Account_number_ { get; set; }
      string Distribution_codes1_ { get; set; }
      string PAYERS_TIN_ { get; set; }
      string PAYERS_city_ { get; set; }
      string PAYERS_contact_name_ { get; set; }
      string PAYERS_country_ { get; set; }
      string PAYERS_firstname_ { get; set; }
      string PAYERS_lastname_ { get; set; }
      string PAYERS_name_1_ { get; set; }
      string PAYERS_postal_code_ { get; set; }
      string PAYERS_state_ { get; set; }
      string PAYERS_street_address_1_ { get; set; }
      string PAYERS_street_address_2_ { get; set; }
      string PAYERS_telephone_no_ { get; set; }
      string Payers_email_ { get; set; }
      string RECIPIENTS_TIN_ { get; set; }
      string RECIPIENTS_ZIP_ { get; set; }
      string RECIPIENTS_businessname_ { get; set; }
      string RECIPIENTS_city_ { get; set; }
      string RECIPIENTS_country_ { get; set; }
      string RECIPIENTS_first_name_ { get; set; }
      string RECIPIENTS_last_name_ { get; set; }
      string RECIPIENTS_middle_ { get; set; }
      string RECIPIENTS_state_ { get; set; }
      string RECIPIENTS_street_address_1_ { get; set; }
      string RECIPIENTS_street_address_2_ { get; set; }
      string RECIPIENTS_suffix_ { get; set; }
      string Recipient_email_ { get; set; }
      string Recipient_phone_ { get; set; }
      string StatePayers_state_a1_ { get; set; }
      string StatePayers_state_b1_ { get; set; }
      string State_No_a_ { get; set; }
      string State_No_b_ { get; set; }
      string name_of_locality_a_ { get; set; }
      string name_of_locality_b_ { get; set; }
      /// <summary>
      /// Amounts are decimal?, so cents are kept exactly rather than rounded as binary floating
      /// point would round them.
      /// </summary>
      decimal? Amt_allocable_IRR_ { get; set; }
      decimal? Capital_gain_ { get; set; }
      decimal? Earnings_on_excess_contrib_ { get; set; }
      decimal? Employee_contributions_ { get; set; }
      decimal? Federal_income_ { get; set; }
      decimal? Gross_distribution_ { get; set; }
      decimal? Local_tax_withheld_a_ { get; set; }
      decimal? Local_tax_withheld_b_ { get; set; }
      decimal? Net_unrealized_appreciation_ { get; set; }
      decimal? Other_ { get; set; }
      decimal? State_distribution_a_ { get; set; }
      decimal? State_distribution_b_ { get; set; }
      decimal? State_tax_withheld_a_ { get; set; }
      decimal? State_tax_withheld_b_ { get; set; }
      decimal? Taxable_amount_ { get; set; }
      decimal? Total_employee_contributions_ { get; set; }
      decimal? local_distribution_a_ { get; set; }
      decimal? local_distribution_b_ { get; set; }
      /// <summary>
      /// Each flag has three states; Form1099R prints false and null alike.
      /// </summary>
      bool? CORRECTED_ { get; set; }
      bool? FATCA_filiing_requirement_ { get; set; }
      bool? IRA_SEP_Simple_ { get; set; }
      bool? State_filing_a_ { get; set; }
      bool? State_filing_b_ { get; set; }
      bool? Taxable_amount_notDetermined_ { get; set; }
      bool? Total_distribution_ { get; set; }
      bool? Trump_account_ { get; set; }
      bool? VOID_ { get; set; }
      /// <summary>
      /// These three are whole numbers, so a fraction cannot be stored.
      /// </summary>
      int? Other_percentage_ { get; set; }
      int? Percentage_of_distribution_ { get; set; }
      int? _1styear_desig_RothContrib_ { get; set; }
      /// <summary>
      /// DateTime? carries a time of day too, which Form1099R drops when printing.
      /// </summary>
      DateTime? Date_of_PMT_ { get; set; }
   }
}
