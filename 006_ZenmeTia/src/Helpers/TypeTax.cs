/*
 * Maps a tax byte to a letter: 0 gives F, 1 to 5 give A to E, and any other byte gives an empty
 * string. ReportZTaxes and SalesOrReturn use it for their tax byte, and SumOfDiscountOfTax lays
 * out its slots in the same F-first order.
 */
namespace ZenmeTia.Helpers
{
    internal class TypeTax
    {
        public string TaxString(byte data)
        {
            string Tax = string.Empty;

            switch (data)
            {
                case 0:
                    {
                        Tax = "F";
                        break;
                    }
                case 1:
                    {
                        Tax = "A";
                        break;
                    }
                case 2:
                    {
                        Tax = "B";
                        break;
                    }
                case 3:
                    {
                        Tax = "C";
                        break;
                    }
                case 4:
                    {
                        Tax = "D";
                        break;
                    }
                case 5:
                    {
                        Tax = "E";
                        break;
                    }
            }
            return Tax;
        }
    }
}
