/*
 * Returned by the sale and discount commands: a product amount and a receipt amount.
 */
namespace ZenmeTia.Domain
    {
    public class SaleResult
        {
        public decimal ProductAmount { get; set; }
        public decimal ReceiptAmount { get; set; }
        }
    }
