/*
 * Tax group of a sale or product: A through F map to 0 through 5, and the default is A.
 */
namespace ZenmeTia.Enums
    {
    public enum TaxRateGroup
        {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        F = 5
        }
    }
