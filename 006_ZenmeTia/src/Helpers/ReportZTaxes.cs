/*
 * Holds one tax-group line of a daily report, with rates and amounts as integer hundredths, built
 * either from a fixed-layout binary record or from an XML report document. The byte constructor
 * reads a flag byte and integers at fixed offsets. Parse walks an XML body whose path depends on
 * whether the root carries an acps or an acpsppgl attribute, and it yields one object per field
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace ZenmeTia.Helpers
{
    /// <summary>
    /// Because EmitDefaultValue is false, data-contract output omits any member still at zero or
    /// null, such as the issued amounts that the XML path never sets.
    /// </summary>
    [DataContract]
    internal class ReportZTaxes
    {
        [DataMember(EmitDefaultValue = false)]
        public string TaxFlag { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime DateSetTax { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int PercentTax { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int PerecentAuxiliarTax { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxOnCashReceivedInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TaxOnCashIssuedInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int AdditionalCollectTaxReceivedInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int AdditionalCollectTaxIssuedInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int ResultOperationsCashReceivedInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int ResultOperationsCashIssuedInCoins { get; set; }

        public ReportZTaxes() { }

        /// <summary>
        /// The last Int32 starts at offset 27, so the buffer needs at least 31 bytes or
        /// BitConverter throws. Integers are read in the platform byte order.
        /// </summary>
        public ReportZTaxes(byte[] buffer)
        {
            TypeTax typeTax = new TypeTax();
            TaxFlag = typeTax.TaxString(buffer[0]);

            BitConverter.ToInt32(buffer, 1);

            DateSetTax = new DateTime(2000, 1, 1);
            // Offsets 3 and 5 each hold a 2-byte percent value before the Int32 fields at offset 7.
            PercentTax = BitConverter.ToInt16(buffer, 3);
            PerecentAuxiliarTax = BitConverter.ToInt16(buffer, 5);

            // From offset 7 the four-byte amounts come in received/issued pairs: tax at 7 and 11,
            // additional collection at 15 and 19, and operation results at 23 and 27.
            TaxOnCashReceivedInCoins = BitConverter.ToInt32(buffer, 7);
            TaxOnCashIssuedInCoins = BitConverter.ToInt32(buffer, 11);

            AdditionalCollectTaxReceivedInCoins = BitConverter.ToInt32(buffer, 15);
            AdditionalCollectTaxIssuedInCoins = BitConverter.ToInt32(buffer, 19);

            ResultOperationsCashReceivedInCoins = BitConverter.ToInt32(buffer, 23);
            ResultOperationsCashIssuedInCoins = BitConverter.ToInt32(buffer, 27);
        }

        /// <summary>
        /// The root must carry an acps or acpsppgl attribute so that taxElement is located before
        /// the loop enumerates its field children.
        /// </summary>
        public static List<ReportZTaxes> Parse(XDocument xml)
        {
            var reportZTaxes = new List<ReportZTaxes>();
            var ns = xml.Root.Name.Namespace;
            var body = (XContainer)xml.Root.Elements(ns + "Body").First().FirstNode;
            XElement taxElement = null;

            // In acps documents the taxes node sits under reports/daily in the first child of
            // Body. In acpsppgl documents, checked next, there is no reports level.
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
            {
                taxElement = ((XContainer)xml.Root.Elements(ns + "Body").First()
                    .FirstNode)
                    .Element("reports")
                    .Element("daily")
                    .Element("taxes");
            }
            
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
            {
                taxElement = ((XContainer)xml.Root.Elements(ns + "Body")
                    .First().FirstNode)
                    .Element("daily")
                    .Element("taxes");
            }

            var taxe = new TypeTax();

            foreach (var element in taxElement.Elements("field"))
            {
                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
                {
                    // Decimal text becomes hundredths by removing the dot, so a percent of 20.00
                    // gives 2000 and a total of 125.50 gives 12550. Text that is not an integer
                    // afterwards makes Convert.ToInt32 throw.
                    reportZTaxes.Add(new ReportZTaxes
                    {
                        TaxFlag = element.Element("code").Value,
                        PercentTax = Convert.ToInt32(element.Element("percent").Value.Replace(".", string.Empty)),
                        TaxOnCashReceivedInCoins = Convert.ToInt32(element.Element("rate").Value.Replace(".", string.Empty)),
                        ResultOperationsCashReceivedInCoins = Convert.ToInt32(element.Element("total").Value.Replace(".", string.Empty))
                    });
                }

                // acpsppgl fields carry the result in cost instead of total. Both formats fill
                // only the flag, the percent, the received tax and the received result, so the
                // other amounts stay zero.
                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
                {
                    reportZTaxes.Add(new ReportZTaxes
                    {
                        TaxFlag = element.Element("code").Value,
                        PercentTax = Convert.ToInt32(element.Element("percent").Value.Replace(".", string.Empty)),
                        TaxOnCashReceivedInCoins = Convert.ToInt32(element.Element("rate").Value.Replace(".", string.Empty)),
                        ResultOperationsCashReceivedInCoins = Convert.ToInt32(element.Element("cost").Value.Replace(".", string.Empty))
                    });
                }
            }

            return reportZTaxes;
        }
    }
}
