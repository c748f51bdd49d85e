/*
 * Represents one sale or return line, built from a binary record or from an XML report body. Parse
 * chooses the element path by whether the root carries an acps or an acpsppgl attribute, and it
 * turns decimal text into integer hundredths by dropping the dot. For acpsppgl it also collects
 * each item's others entry into a separate discount list, which it returns through an out
 * parameter.
 */
using System.Xml.Serialization;
using System.Linq;
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace ZenmeTia.Helpers
{
    [XmlRoot("SalesOrReturn")]
    [DataContract]
    internal class SalesOrReturn
    {
        /// <summary>
        /// NumberOfOperations and TypeOperation have no DataMember attribute, so data-contract
        /// serialization skips them. The binary constructor copies the operation number into both
        /// number properties.
        /// </summary>
        public int NumberOfOperations { get; set; }

        public string TypeOperation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string TypeTax { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ProductId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string ProductName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int AmountInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Qunatity { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int PriceInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte RealQuantityOfDecimalSeparator { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte UseRealQuantityOfDecimalSeparator { get; set; }

        public SalesOrReturn() { }

        /// <summary>
        /// Decodes one binary sale or return record: byte 0 operation type, byte 1 tax group, then
        /// fixed offsets up to byte 121, so the buffer needs at least 122 bytes.
        /// </summary>
        public SalesOrReturn(byte[] buff)
        {
            TypeOperations operations = new TypeOperations();
            TypeTax taxeType = new TypeTax();

            TypeOperation = operations.TypeOfOperation(buff[0]);
            TypeTax = taxeType.TaxString(buff[1]);

            NumberOfOperation = BitConverter.ToInt16(buff, 2);
            NumberOfOperations = NumberOfOperation;

            // Bytes 4 to 11 are reversed, hex-encoded, and stripped of dashes and of every F
            // digit. So 34 12 FF FF FF FF FF FF becomes FFFFFFFFFFFF1234 and then 1234.
            ProductId = BitConverter.ToString(
                    buff.Skip(4)
                    .Take(8)
                    .ToArray()
                    .Reverse()
                    .ToArray())
                    .Replace("-", string.Empty)
                    .Replace("F", string.Empty);

            // All zero bytes in the 96-byte name field are dropped before decoding, including any
            // between characters, so padding never reaches the string. Decoding uses the platform
            // default encoding.
            ProductName = Encoding.Default.GetString(
                    buff.Skip(12)
                    .Take(96)
                    .Where(xt => xt != 0)
                    .ToArray());

            // Amount, quantity and price are consecutive four-byte integers in the platform byte
            // order. The two decimal-separator bytes after them are kept as raw values.
            AmountInCoins = BitConverter.ToInt32(buff, 108);
            Qunatity = BitConverter.ToInt32(buff, 112);
            PriceInCoins = BitConverter.ToInt32(buff, 116);
            RealQuantityOfDecimalSeparator = buff[120];
            UseRealQuantityOfDecimalSeparator = buff[121];
        }

        /// <summary>
        /// discountOrIncreases always gets a new list, which stays empty for acps documents. If the
        /// root has neither attribute, fields remains the empty list and both results come back
        /// empty.
        /// </summary>
        public static List<SalesOrReturn> Parse(XDocument xml, out List<DiscountOrIncrease> discountOrIncreases)
        {
            var salesOrReturns = new List<SalesOrReturn>();
            discountOrIncreases = new List<DiscountOrIncrease>();
            var ns = xml.Root.Name.Namespace;
            var fields = new List<XElement>();

            // acps documents nest the field list under activity/activities in the first child of
            // Body. acpsppgl documents place it one level higher, under activities.
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
            {
                fields = ((XContainer)xml.Root
                    .Elements(ns + "Body")
                    .First().FirstNode)
                                .Element("activity")
                                .Element("activities")
                                .Elements("field")
                                .ToList();

            }
            
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
            {
                fields = ((XContainer)xml.Root
                   .Elements(ns + "Body")
                   .First()
                                .FirstNode)
                                .Element("activities")
                                .Elements("field")
                                .ToList();
            }

            foreach (var field in fields)
            {
                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
                {
                    // Price and amount text lose their dot, so 12.50 becomes 1250 and 1.000
                    // becomes 1000. Text that is still not an integer makes Convert.ToInt32 throw.
                    salesOrReturns.Add(new SalesOrReturn
                    {
                        ProductName = field.Element("name").Value,
                        PriceInCoins = Convert.ToInt32(field.Element("price").Value.Replace(".", string.Empty)),
                        Qunatity = Convert.ToInt32(field.Element("amount").Value.Replace(".", string.Empty)),
                        TypeTax = field.Element("tax").Element("code").Value
                    });
                }

                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
                {
                    salesOrReturns.Add(new SalesOrReturn
                    {
                        ProductName = field.Element("name").Value,
                        ProductId = field.Element("unit").Value,
                        PriceInCoins = Convert.ToInt32(field.Element("price").Value.Replace(".", string.Empty)),
                        Qunatity = Convert.ToInt32(field.Element("amount").Value.Replace(".", string.Empty)),
                        TypeTax = field.Element("tax").Element("code").Value
                    });

                    // Only the first field inside others is read, and it is recorded as a
                    // DiscountOrIncrease named Comment using its code, rate and percent. Items
                    // without others add nothing to that list.
                    var otherInfo = field.Element("others");

                    if (otherInfo != null)
                    {
                        var comment = otherInfo.Element("field");
                        discountOrIncreases.Add(new DiscountOrIncrease()
                        {
                            Tax = comment.Element("code").Value,
                            NameOfDiscount = "Comment",
                            SumOfDiscountInCoins = Convert.ToInt32(comment.Element("rate").Value.Replace(".", string.Empty)),
                            DiscountPercent = Convert.ToInt32(comment.Element("percent").Value.Replace(".", string.Empty))
                        });
                    }
                }
            }

            return salesOrReturns;
        }
    }
}
