/*
 * Builds the sample 1099-R forms that the data and print tests store and print. Some values depend
 * on the Id, so each form differs from the others and is easy to spot in the output. Other fields
 * are left null to test empty values.
 */
using System;
using FireFormData.Forms2026;

namespace Forms1099R.Tests
{
   public static class SampleForms
   {
      /// <summary>A form with strings, amounts, flags, percentages and a date; the rest stays null.</summary>
      public static Form1099R Make(long id, string lastName)
      {
         // Id 101 gives TIN "987-65-4101", gross 1101.25 (1000 + 101 + 0.25) and account
         // "ACC-101"; Id 1 gives 1001.25, as the print tests expect. Ids 1001 apart share a TIN.
         return new Form1099R
         {
            Id = id,
            PAYERS_name_1_ = "Acme Pension Plan",
            PAYERS_TIN_ = "12-3456789",
            RECIPIENTS_TIN_ = "987-65-" + (4000 + id % 1000),
            RECIPIENTS_first_name_ = "Pat",
            RECIPIENTS_last_name_ = lastName,
            RECIPIENTS_city_ = "Springfield",
            Gross_distribution_ = 1000m + id + 0.25m,
            Taxable_amount_ = 800.5m,
            Federal_income_ = null,
            Total_distribution_ = true,
            Taxable_amount_notDetermined_ = false,
            IRA_SEP_Simple_ = null,
            Distribution_codes1_ = "7",
            Percentage_of_distribution_ = 40,
            Other_percentage_ = null,
            Date_of_PMT_ = new DateTime(2026, 3, 15),
            Account_number_ = "ACC-" + id,
         };
      }
   }
}
