/*
 * Chooses the adjustment that Discount applies: a percent or an amount, on the product or the
 * receipt.
 */
namespace ZenmeTia.Enums
    {
    public enum DiscountType
        {
        PercentForLastProduct,
        PercentForReceipt,
        AmountForLastProduct,
        AmountForReceipt
        }
    }
