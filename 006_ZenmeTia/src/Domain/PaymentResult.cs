/*
 * Outcome of a payment command: an amount, the IsRest flag, and packet and receipt numbers.
 */
namespace ZenmeTia.Domain
    {
    public class PaymentResult
        {
        public bool IsRest { get; set; }
        public decimal Amount { get; set; }
        public int PaketNumber { get; set; }
        public int ReceiptNumber { get; set; }
        }
    }
