/*
 * Describes a product stored in the printer and its sale and return totals, with decimal money and
 * double quantities.
 */
using ZenmeTia.Enums;

namespace ZenmeTia.Domain
    {
    public class Product
        {
        public ulong Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public TaxRateGroup TaxRateGroup { get; set; }
        public byte QuantityDecimalPlacesCount { get; set; }
        public decimal SaleAmount { get; set; }
        public double SaleQuantity { get; set; }
        public decimal ReturnAmount { get; set; }
        public double ReturnQuantity { get; set; }
        public bool IsReturn { get; set; }
        /// <summary>
        /// If left unset, this is Liter and TaxRateGroup is A, because both have the value 0.
        /// </summary>
        public FuelMeasure FuelMeasure { get; set; }
        }
    }
