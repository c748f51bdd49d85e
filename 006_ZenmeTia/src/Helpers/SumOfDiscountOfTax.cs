/*
 * Reads six four-byte integers, one per tax letter, from the first 24 bytes of a buffer.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenmeTia.Helpers
{
    [DataContract]
    internal class SumOfDiscountOfTax
    {
        [DataMember(EmitDefaultValue = false)]
        public int TaxA { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxB { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxC { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxD { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxE { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxF { get; set; }

        public SumOfDiscountOfTax() { }

        public SumOfDiscountOfTax(byte[] buff)
        {
            // The first slot is F and A to E follow, matching TypeTax, where 0 maps to F. Each
            // Take copies four bytes into a new array, so a buffer shorter than 24 bytes makes
            // ToInt32 throw on the short copy.
            TaxF = BitConverter.ToInt32(buff.Take(4).ToArray(), 0);
            TaxA = BitConverter.ToInt32(buff.Skip(4).Take(4).ToArray(), 0);
            TaxB = BitConverter.ToInt32(buff.Skip(8).Take(4).ToArray(), 0);
            TaxC = BitConverter.ToInt32(buff.Skip(12).Take(4).ToArray(), 0);
            TaxD = BitConverter.ToInt32(buff.Skip(16).Take(4).ToArray(), 0);
            TaxE = BitConverter.ToInt32(buff.Skip(20).Take(4).ToArray(), 0);
        }
    }
}
