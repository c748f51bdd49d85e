/*
 * Holds one tax group's totals inside a closing record, filled either from a 17-byte binary block
 * or by object initializers in the XML parser.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    internal class Exta
    {
        #region  Properties   

        [DataMember(EmitDefaultValue = false)]
        public string TaxFlag { get; set; } = default(string);

        /// <summary>
        /// Zero values, including a zero TaxPercent, are left out of the serialized output because
        /// of EmitDefaultValue = false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int TaxPercent { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int TaxAuxiliarPercent { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int AmountTaxInCoins { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int AmountAuxiliarInCoins { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int TurnoverInCoins { get; set; } = default(int);


        #endregion  Properties

        #region  ContructorClasss 
        public Exta()
        {
        }

        /// <summary>
        /// Layout: byte 0 is the tax flag, decoded by TypeTax; signed 16-bit percents sit at 1 and
        /// 3, then three 32-bit coin amounts at 5, 9 and 13. Fewer than 17 bytes makes a read
        /// throw.
        /// </summary>
        public Exta(byte[] buffer)
        {
            TypeTax typeTax = new TypeTax();
            this.TaxFlag = typeTax.TaxString(buffer[0]);
            this.TaxPercent = BitConverter.ToInt16(buffer, 1);
            this.TaxAuxiliarPercent = BitConverter.ToInt16(buffer, 3);
            this.AmountTaxInCoins = BitConverter.ToInt32(buffer, 5);
            this.AmountAuxiliarInCoins = BitConverter.ToInt32(buffer, 9);
            this.TurnoverInCoins = BitConverter.ToInt32(buffer, 13);
        }
        #endregion ContructorClasss 

    }
}
