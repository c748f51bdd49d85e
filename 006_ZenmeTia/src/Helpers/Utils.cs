/*
 * Parses a raw packet of bytes into a KsefPacket by cutting a SOAP envelope out of the text and
 * dispatching on the operation name it contains. It also offers two XML helpers: one serializes
 * any object with XmlSerializer, and the other renders XML to HTML through an XSLT stylesheet
 * embedded in the assembly. ParsePacket fills different parts of the packet for fiscal receipts,
 * service receipts and reports. It returns some failures through its out list instead of throwing
 * them.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml;

namespace ZenmeTia.Helpers
{
    internal class Utils
    {
        public static KsefPacket ParsePacket(byte[] buffer, int numberOfPacket, out List<Exception> exceptions)
        {
            KsefPacket packet = new KsefPacket();

            exceptions = new List<Exception>();

            // ASCII decoding replaces every byte above 127 with '?', so any non-ASCII text in the
            // packet is lost before parsing.
            var xml = Encoding.ASCII.GetString(buffer.ToArray(), 0, buffer.Length);

            // A packet whose text contains "Cancelled receipt" goes straight to the throw in the
            // else branch.
            if (xml.IndexOf("Cancelled receipt") == -1)
            {
                int startIndex1 = xml.IndexOf("<soapenv:Envelope");
                int endIndex1 = xml.LastIndexOf("soapenv:Envelope>") + 17; // 17 - length of "soapenv:Envelope>"
                // Without an opening envelope tag, the method returns a blank packet and IdPacket
                // is not set. Otherwise the substring runs from the first opening tag to the end
                // of the last closing tag.
                if (startIndex1 != -1)
                {
                    // Every occurrence of BEGIN and END in the envelope, in tags and text alike,
                    // gets a double quote before or after it before XDocument.Parse sees the
                    // string.
                    xml = xml.Substring(startIndex1, endIndex1 - startIndex1)
                        .Replace("BEGIN", "\"BEGIN")
                        .Replace("END", "END\"");

                    XDocument doc = XDocument.Parse(xml);

                    packet.IdPacket = numberOfPacket;

                    // The checks run in this order on the whole text, so a text containing both
                    // addFiscalReceipt and addServiceReceipt is treated as a fiscal receipt.
                    if (xml.IndexOf("addFiscalReceipt") != -1)
                    {
                        packet.BeginCheck = new BeginCheck(doc, TypeCheck.PaymentCheck);
                        var discountOrIncreasesList = new List<DiscountOrIncrease>();
                        packet.Sales.AddRange(SalesOrReturn.Parse(doc, out discountOrIncreasesList));
                        packet.DiscountsOrIncreases.AddRange(discountOrIncreasesList);
                        // Payment.Parse is given packet.Sales, so the sales must be added before
                        // this call.
                        packet.Payments.AddRange(Payment.Parse(doc, packet.Sales));
                        packet.EndCheck = EndCheck.Parse(doc, TypeCheck.PaymentCheck);
                    }
                    else if (xml.IndexOf("addServiceReceipt") != -1)
                    {
                        packet.BeginCheck = new BeginCheck(doc, TypeCheck.ServiceCheck);

                        XNamespace ns = doc.Root.Name.Namespace;

                        try
                        {
                            // move stays 0 when neither data/type nor activity/type can be read as
                            // an integer, because the inner catches swallow the error. A value of
                            // 0, like any value other than 1, takes the RemoveParse branch.
                            int move = 0;

                            try
                            {
                                move = (int)((XContainer)doc.Root.Elements(ns + "Body").First().FirstNode).Element("data").Element("type");
                            }
                            catch 
                            {
                                try
                                {
                                    move = (int)((XContainer)doc.Root.Elements(ns + "Body").First().FirstNode).Element("activity").Element("type");
                                }
                                catch
                                {

                                }
                            }             

                            if (move == 1)
                            {
                                packet.AddMoney = AddExtractMoney.AddParse(doc);
                            }
                            else
                            {
                                packet.ExtractMoney = AddExtractMoney.RemoveParse(doc);
                            }
                        }
                        catch (Exception exp)
                        {
                            // Errors from the add or remove parsing are collected in the list, and
                            // the end of the check is still parsed.
                            exceptions.Add(exp);
                        }

                        packet.EndCheck = EndCheck.Parse(doc, TypeCheck.ServiceCheck);
                    }
                    else if (xml.IndexOf("addReport") != -1)
                    {
                        packet.ReportZ = new ReportZ(doc);
                    }
                    else
                    {
                        // An envelope that names none of the three operations throws.
                        throw new Exception("Unknown ParsePacket error");
                    }
                }
            }
            else
            {
                throw new Exception("Unknown ParsePacket error");
            }

            return packet;
        }

        internal static string CreateXML(object dataToSerialize)
        {
            // Null input gives null. Otherwise the serializer is built for the runtime type, so a
            // derived object is written with its own members.
            if (dataToSerialize == null)
                return null;

            var memoryStream = new MemoryStream();
            var xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings { Indent = true });
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(dataToSerialize.GetType());   
            xmlSerializer.Serialize(xmlWriter, dataToSerialize);
            // The stream is rewound so the reader starts at the beginning of the serialized text.
            memoryStream.Seek(0, SeekOrigin.Begin);

            return new StreamReader(memoryStream).ReadToEnd();
        }

        public static string GetReportHtml(string xmlData, string xsltResourceName)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null for an unknown resource name, and
            // XmlReader.Create then throws.
            var styleReader = XmlReader.Create(assembly.GetManifestResourceStream(xsltResourceName));
            var data = new MemoryStream(Encoding.UTF8.GetBytes(xmlData));
            data.Position = 0;

            var xslt = new XslCompiledTransform();
            xslt.Load(styleReader);

            var perecsa = new XPathDocument(data);

            var strm = new MemoryStream();
            var sw = new XmlTextWriter(strm, Encoding.UTF8);

            // The transform writes into strm. Its position is then reset to 0 so the whole output
            // is read back and decoded as UTF-8.
            xslt.Transform(perecsa, null, sw, null);

            strm.Position = 0;
            byte[] read = new byte[strm.Length];
            strm.Read(read, 0, (int)strm.Length);


            var htmlReport = Encoding.UTF8.GetString(read);

            sw.Close();

            return htmlReport;
        }
    }
}
