/*
 * Selects the customer display protocol passed to ChangeCustomerDisplayProtocol.
 */
namespace ZenmeTia.Enums
    {
    public enum CustomerDisplayProtocol
        {
        DSP = 0,
        Epson = 1,
        DPD201 = 2
        }
    }
