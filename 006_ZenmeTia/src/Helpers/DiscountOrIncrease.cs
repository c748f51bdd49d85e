/*
 * Decodes a discount or surcharge record from a binary frame of at least 93 bytes. Header bytes
 * pick the application and discount kind labels through TypeOfAplic and TypeDisc. The discount
 * kind decides whether a percentage is read, and the application kind decides whether per-tax sums
 * are decoded into SumOfDiscountOfTax. Tax is then derived from those per-tax sums, and the two
 * name fields are decoded as text.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract]
    internal class DiscountOrIncrease
    {
        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperations { get; set; } = default(int);

        #region  Properties 
        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public string TypeOfAplication { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public string TypeDiscount { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public int DiscountPercent { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int SumOfDiscountInCoins { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public SumOfDiscountOfTax SumOfDiscountOfTax { get; set; } = default(SumOfDiscountOfTax);

        [DataMember(EmitDefaultValue = false)]
        public string NameOfTransaction { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public string NameOfDiscount { get; set; } = default(string);

        /// <summary>
        /// Letter of a tax group with a positive per-tax sum; it stays null when no per-tax sums
        /// were decoded.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Tax { get; set; } = default(string);

        #endregion Properties

        #region  ContructorClasss 
        public DiscountOrIncrease()
        {
        }

        public DiscountOrIncrease(byte[] buff)
        {
            TypeOperations typeOperat = new TypeOperations();
            this.TypeOperation = typeOperat.TypeOfOperation(buff[0]);
            this.TypeOfAplication = this.TypeOfAplic(buff[1]);
            this.NumberOfOperation = BitConverter.ToUInt16(buff, 2);
            this.NumberOfOperations = this.NumberOfOperation;
            this.TypeDiscount = this.TypeDisc(buff[4]);
            // Kind 0 is a fixed sum, so only the coin amount at offset 9 is read, and
            // DiscountPercent stays 0 and is left out of the output.
            if (buff[4] == 0)
            {
                this.SumOfDiscountInCoins = BitConverter.ToInt32(buff.Skip(9).Take(4).ToArray(), 0);
            }
            else
            {
                // The raw 32-bit value is scaled by 0.01 and truncated, so 1550 gives 15 rather
                // than 15.5.
                this.DiscountPercent =  (int)(BitConverter.ToInt32(buff.Skip(5).Take(4).ToArray(), 0) * 0.01);
                this.SumOfDiscountInCoins = BitConverter.ToInt32(buff.Skip(9).Take(4).ToArray(), 0);
            }

            // Per-tax sums are read from the 24 bytes at offset 13 only for application kinds 0
            // and 2; for kind 1 or any other value SumOfDiscountOfTax stays null.
            switch (buff[1])
            {
                case 0:
                    this.SumOfDiscountOfTax = new SumOfDiscountOfTax(buff.Skip(13).Take(24).ToArray());
                    break;
                case 2:
                    this.SumOfDiscountOfTax = new SumOfDiscountOfTax(buff.Skip(13).Take(24).ToArray());
                    break;
            }

            // The transaction name is 16 bytes at offset 45 and the discount name is 32 bytes at
            // 61; both drop every zero byte before decoding.
            this.NameOfTransaction = System.Text.Encoding.Default.GetString(buff.Skip(45).Take(16).Where(xt => xt != 0).ToArray());
            this.NameOfDiscount = Encoding.Default.GetString(buff.Skip(61).Take(32).Where(xt => xt != 0).ToArray());
            // The checks run from A to F without else, so the last group with a positive sum wins:
            // TaxA 100 and TaxC 50 give C.
            if (this.SumOfDiscountOfTax != null)
            {
                if (this.SumOfDiscountOfTax.TaxA > 0)
                {
                    this.Tax = "A";
                }
                if (this.SumOfDiscountOfTax.TaxB > 0)
                {
                    this.Tax = "B";
                }
                if (this.SumOfDiscountOfTax.TaxC > 0)
                {
                    this.Tax = "C";
                }
                if (this.SumOfDiscountOfTax.TaxD > 0)
                {
                    this.Tax = "D";
                }
                if (this.SumOfDiscountOfTax.TaxE > 0)
                {
                    this.Tax = "E";
                }
                if (this.SumOfDiscountOfTax.TaxF > 0)
                {
                    this.Tax = "F";
                }
            }
        }
        #endregion ContructorClasss 

        /// <summary>
        /// Maps the discount kind byte 0 to the sum label and 1 to the percent label; any other
        /// value gives an empty string.
        /// </summary>
        private string TypeDisc(byte data)
        {
            var result = string.Empty;
            switch (data)
            {
                case 0:
                    result = "Суммовая";
                    break;
                case 1:
                    result = "Процентная";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps application bytes 0, 1 and 2 to labels; any other value gives an empty string,
        /// which is still serialized because it is not null.
        /// </summary>
        private string TypeOfAplic(byte data)
        {
            var result = string.Empty;
            switch (data)
            {
                case 0:
                    result = "Предыдущая продажа";
                    break;
                case 1:
                    result = "Промежуточный итог";
                    break;
                case 2:
                    result = "Специальная";
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
