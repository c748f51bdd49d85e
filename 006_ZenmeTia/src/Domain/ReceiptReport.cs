/*
 * Two decimal total arrays and a sale count; the arrays are null until set.
 */
namespace ZenmeTia.Domain
    {
    public class ReceiptReport
        {
        public decimal[] SaleAmountByTaxRateGroups { get; set; }
        public decimal[] SaleAmountByPaymentType { get; set; }
        public int SaleCount { get; set; }
        }
    }
