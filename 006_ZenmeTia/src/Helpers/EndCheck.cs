/*
 * Builds the record that closes a receipt, holding the fiscal receipt number and per-tax totals as
 * Exta items. The byte constructor reads a fixed layout with seven 17-byte tax blocks. The static
 * Parse reads tax fields and the receipt number from XML only for payment receipts; other receipt
 * types get just the closing label and an empty tax array.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;

    [DataContract]
    internal class EndCheck
    {
        /// <summary>
        /// Not a DataMember; it is set from NumberOfOperation only on the binary path.
        /// </summary>
        public int NumberOfOperations { get; set; } = default(int);

        #region  Properties   

        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public int NumberFiscalCheck { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public Exta[] ContainerExta { get; set; } = default(Exta[]);
        #endregion  Properties

        #region  ContructorClasss 
        public EndCheck()
        {
        }

        public EndCheck(byte[] buff)
        {
            TypeOperations typeOperat = new TypeOperations();
            TypeOperation = typeOperat.TypeOfOperation(buff[0]);
            NumberOfOperation = BitConverter.ToUInt16(buff, 1);
            this.NumberOfOperations = NumberOfOperation;
            NumberFiscalCheck = BitConverter.ToInt32(buff, 3);
            // Block i starts at 7 + 17 * i, so the seventh block ends at byte 126; a shorter
            // buffer hands Exta a short array, and its reads throw.
            var offset = 17;
            ContainerExta = new Exta[7];
            for (int i = 0; i < 7; i++)
            {
                ContainerExta[i] = new Exta(buff.Skip((i * offset) + 7).Take(offset).ToArray());
            }
        }
        #endregion ContructorClasss 

        #region ParseXML
        public static EndCheck Parse(XDocument xml, TypeCheck type)
        {
            TypeOperations typeOperat = new TypeOperations();
            TypeBon bon = new TypeBon();
            EndCheck endCheck = new EndCheck();
            List<Exta> listExt = new List<Exta>();
            XNamespace ns = xml.Root.Name.Namespace;
          
            if (type == TypeCheck.PaymentCheck)
            {
                // The acps and acpsppgl root attributes choose where the tax list sits: under
                // activity/taxes, or directly under taxes, of the first Body element. When both
                // attributes are present, both lists are appended in that order.
                var tax = xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps"));
                if (tax)
                {
                    foreach (var taxes in ((XElement)xml.Root.Elements(ns + "Body").First().FirstNode)
                        .Element("activity")
                        .Element("taxes").Elements("field"))
                    {
                        // Percent and rate lose their dot, so 20.00 becomes 2000; TurnoverInCoins
                        // is set to 1 for every parsed entry.
                        listExt.Add(new Exta
                        {
                            TaxFlag = taxes.Element("code").Value,
                            TaxPercent = Convert.ToInt32(taxes.Element("percent").Value.Replace(".",string.Empty)),
                            AmountTaxInCoins = Convert.ToInt32(taxes.Element("rate").Value.Replace(".", string.Empty)),
                            TurnoverInCoins = 1
                        });
                    }
                }

                var tp = xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl"));
                if (tp)
                {
                    foreach (var taxes in ((XElement)xml.Root.Elements(ns + "Body").First().FirstNode).Element("taxes")
                        .Elements("field"))
                    {
                        listExt.Add(new Exta
                        {
                            TaxFlag = taxes.Element("code").Value,
                            TaxPercent = Convert.ToInt32(taxes.Element("percent").Value.Replace(".", string.Empty)),
                            AmountTaxInCoins = Convert.ToInt32(taxes.Element("rate").Value.Replace(".", string.Empty)),
                            TurnoverInCoins = 1
                        });
                    }
                }

                // The explicit int conversion throws if receipt is missing, so payment documents
                // must carry it.
                endCheck.NumberFiscalCheck = (int)((XElement)xml.Root.Elements(ns + "Body").First().FirstNode).Element("receipt");
            }

            endCheck.TypeOperation = "Завершение чека";
            // NumberOfOperation is never set on this path, so it is left out of the output.
            endCheck.ContainerExta = listExt.ToArray();
            return endCheck;
        }
        #endregion ParseXML
    }
}
