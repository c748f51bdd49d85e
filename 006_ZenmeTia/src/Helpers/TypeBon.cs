/*
 * Turns a receipt-type byte into a Russian label: 0 gives sales receipt, 1 return receipt and 2
 * service receipt. Any other byte returns an empty string.
 */
namespace ZenmeTia.Helpers
{
    internal class TypeBon
    {
        public string TypeCheck(byte type)
        {
            string result = string.Empty;

            switch (type)
            {
                case 0:
                    {
                        result = "Чек продаж";
                        break;
                    }
                case 1:
                    {
                        result = "Чек возврата";
                        break;
                    }
                case 2:
                    {
                        result = "Служебный чек";
                        break;
                    }
            }

            return result;
        }
    }
}
