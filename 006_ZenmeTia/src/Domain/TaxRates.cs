/*
 * Tax rates for groups A to E, with the programming date and a flag saying whether the rates are
 * included.
 */
using System;

namespace ZenmeTia.Domain
    {
    public class TaxRates
        {
        public DateTime ProgrammingDate { get; set; }
        public decimal GroupA { get; set; }
        public decimal GroupB { get; set; }
        public decimal GroupC { get; set; }
        public decimal GroupD { get; set; }
        public decimal GroupE { get; set; }
        public bool IsTaxRateIncluded { get; set; }
        }
    }
