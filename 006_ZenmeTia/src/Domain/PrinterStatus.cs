/*
 * A plain status snapshot of the printer. Its mode and state flags (shift, receipt, cash drawer,
 * fiscalization, online mode, paper cutting and others) sit beside the fiscal identity: serial,
 * registration and fiscal numbers, attributes and firmware version. Nothing is computed here; each
 * value is only as current as the read that filled it.
 */
using System;

namespace ZenmeTia.Domain
    {
    public class PrinterStatus
        {

        public bool AreFeesEnabled { get; set; }
        public bool IsPaymentModeEnabled { get; set; }
        public bool IsCashDrawerOpen { get; set; }
        public string ReceiptType { get; set; }
        public string VatRateType { get; set; }
        public bool IsShiftOpen { get; set; }
        public bool IsReceiptOpen { get; set; }
        public bool IsCustomerDisplayShowingReceiptAmount { get; set; }
        public bool IsFontBUsed { get; set; }
        public bool IsPrintLogoEnabled { get; set; }
        public bool IsPaperCutEnabled { get; set; }
        public bool IsServiceReceiptModeEnabled { get; set; }
        public bool IsFiscalized { get; set; }
        public bool DidLastCommandFail { get; set; }
        public bool IsOnlineModeEnabled { get; set; }

        public string SerialNo { get; set; }
        /// <summary>
        /// If left unset, this holds DateTime.MinValue, and the string fields stay null.
        /// </summary>
        public DateTime RegistrationDateTime { get; set; }
        public string RegistrationNo { get; set; }
        public string FiscalAttribute1 { get; set; }
        public string FiscalAttribute2 { get; set; }
        public string FiscalAttribute3 { get; set; }
        public string FiscalNo { get; set; }
        public string Version { get; set; }
        }
    }
