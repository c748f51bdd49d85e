/*
 * Plain mutable container of day totals with no logic of its own. It holds counts and amounts for
 * sales and returns, per-group arrays, reset and cancel figures, report numbers and dates, and
 * totals from the start of the year. Nothing here allocates the decimal arrays, so they stay null
 * until a caller assigns them. Their lengths, and which index means which group or payment type,
 * are set by whoever fills them.
 */
using System;

namespace ZenmeTia.Domain
{
    public class DayReport
    {
        public int SaleCount { get; set; }
        public decimal[] SaleByTaxRateGroupCount { get; set; }
        public decimal[] SaleByPaymentTypeCount { get; set; }
        public decimal SaleMarginAmount { get; set; }
        public decimal SaleDiscountAmount { get; set; }
        public decimal AddedMoneyAmount { get; set; }

        public int ReturnCount { get; set; }
        public decimal[] ReturnByTaxRateGroupCount { get; set; }
        public decimal[] ReturnByPaymentTypeCount { get; set; }
        public decimal ReturnMarginAmount { get; set; }
        public decimal ReturnDiscountAmount { get; set; }
        public decimal GivenMoneyAmount { get; set; }

        public int ZReportNo { get; set; }
        /// <summary>
        /// Both DateTime properties hold DateTime.MinValue until they are assigned.
        /// </summary>
        public DateTime ShiftEndDateTime { get; set; }
        public DateTime XReportLastDate { get; set; }

        public int ProductCount { get; set; }
        public decimal[] TaxByTaxRateGroupAmount { get; set; }

        public int SaleResetCount { get; set; }
        public int ReturnResetCount { get; set; }
        public decimal SaleResetAmount { get; set; }
        public decimal ReturnResetAmount { get; set; }

        public int SaleCancelCount { get; set; }
        public int ReturnCancelCount { get; set; }
        public decimal SaleCancelAmount { get; set; }
        public decimal ReturnCancelAmount { get; set; }

        public int FreeMemory { get; set; }

        public decimal TotalFromBeginYear { get; set; }
        public decimal TotalVatFromBeginYear { get; set; }

        public string RegistrationNr_MEV { get; set; }
        public string RegistrationKey_MEV { get; set; }
    }
}
