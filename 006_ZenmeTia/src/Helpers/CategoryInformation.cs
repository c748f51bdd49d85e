/*
 * Builds fiscal report records from two sources: fixed-offset byte buffers, read with BitConverter
 * in the machine's byte order, and XML documents whose root carries an "acps" or "acpsppgl"
 * attribute that selects which element paths are read. ReportZ is the aggregate: its byte
 * constructor cuts the buffer into slices for ReportZTaxes, RegistrationInfo and MacSection, while
 * its XML constructor calls ReportZTaxes.Parse and SaleOnFormsPayment.Parse on the same document.
 * Payment reads either one byte record or the payment fields of an XML receipt. Because every
 * DataMember sets EmitDefaultValue to false, zero numbers and null strings are left out of
 * serialized output, and properties without DataMember are never serialized.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using ZenmeTia;

namespace ZenmeTia.Helpers
{
    /// <summary>
    /// Holds 27 bytes of device header and MAC data; the byte constructor reads offsets 0 to 26 and
    /// copies each array field into its preallocated array.
    /// </summary>
    [DataContract]
    class MacSection
    {
        [DataMember(EmitDefaultValue = false)]
        public int TelIndentifier;
        [DataMember(EmitDefaultValue = false)]
        public int TelLength;
        [DataMember(EmitDefaultValue = false)]
        public byte Flags;
        [DataMember(EmitDefaultValue = false)]
        public byte VkEnc;
        [DataMember(EmitDefaultValue = false)]
        public byte VkMac;
        [DataMember(EmitDefaultValue = false)]
        public byte[] IdSam = new byte[4];
        [DataMember(EmitDefaultValue = false)]
        public byte[] NtSam = new byte[4];
        [DataMember(EmitDefaultValue = false)]
        public byte[] NtSession = new byte[2];
        [DataMember(EmitDefaultValue = false)]
        public byte[] IdDev = new byte[4];
        [DataMember(EmitDefaultValue = false)]
        public byte[] dataMac = new byte[4];

        public MacSection() { }

        /// <summary>
        /// buff must hold at least 27 bytes or the reads throw. The identifier is read as a 16-bit
        /// value, but the length starts at offset 2 and spans four bytes (2 to 5). An all-zero
        /// buffer, as the XML path of ReportZ passes, gives zero numbers and zero-filled arrays.
        /// </summary>
        public MacSection(byte[] buff)
        {
            TelIndentifier = BitConverter.ToInt16(buff, 0);
            TelLength = BitConverter.ToInt32(buff, 2);
            Flags = buff[6];
            VkEnc = buff[7];
            VkMac = buff[8];
            Array.Copy(buff, 9, IdSam, 0, 4);
            Array.Copy(buff, 13, NtSam, 0, 4);
            Array.Copy(buff, 17, NtSession, 0, 2);
            Array.Copy(buff, 19, IdDev, 0, 4);
            Array.Copy(buff, 23, dataMac, 0, 4);
        }



    }

    /// <summary>
    /// One payment line of a receipt, built from a 76-byte record or from XML.
    /// </summary>
    [DataContract]
    class Payment
    {

        /// <summary>
        /// NumberOfOperations, TypeOperation and TransactionId have no DataMember, so they are not
        /// serialized.
        /// </summary>
        public int NumberOfOperations { get; set; }
        public string TypeOperation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte TypePayment { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int AmountInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int SurrenderInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string NameTypePayment { get; set; }

        public string TransactionId { get; set; }

        public Payment()
        {

        }

        /// <summary>
        /// Layout: operation code at 0, payment type at 1, a 16-bit operation number at 2, amount
        /// at 4 to 7, change at 8 to 11, a 32-byte name at 12 and a 32-byte transaction id at 44.
        /// The buffer therefore needs at least 76 bytes. Text fields drop every zero byte, not only
        /// trailing padding, and are decoded with the process's default encoding.
        /// </summary>
        public Payment(byte[] buff)
        {
            var typeOperations = new TypeOperations();
            TypeOperation = typeOperations.TypeOfOperation(buff[0]);
            TypePayment = buff[1];
            NumberOfOperation = BitConverter.ToInt16(buff, 2);
            NumberOfOperations = NumberOfOperation;
            
            AmountInCoins = BitConverter.ToInt32(buff, 4);
            SurrenderInCoins = BitConverter.ToInt32(buff, 8);
            NameTypePayment = Encoding.Default.GetString(buff.Skip(12).Take(32).Where(xt => xt != 0).ToArray());
            TransactionId = Encoding.Default.GetString(buff.Skip(44).Take(32).Where(xt => xt != 0).ToArray());
        }


        /// <summary>
        /// Builds one Payment per "field" under each "payments" element, reading the activity path
        /// for "acps" and the data path for "acpsppgl". If the root has both attributes, both
        /// blocks run and their results are appended. If it has neither, the list comes back empty.
        /// </summary>
        public static List<Payment> Parse(XDocument xml, List<SalesOrReturn> sales)
        {
            var payments = new List<Payment>();
            var XmlnsDef = xml.Root.Name.Namespace;

            // Receipt total in coins: each price is turned into currency units and multiplied by
            // quantity in thousandths, then the sum is rounded to two places and scaled back.
            // Example: price 1250 and quantity 2000 give 12.50 × 2 = 25.00, so the total is 2500.
            int countOfTovars = Convert.ToInt32(Math.Round(sales.Sum(x => (decimal)x.PriceInCoins / 100 * ((decimal)x.Qunatity / 1000)), 2) * 100);
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
            {
                // The first node of Body must be an element, or the cast fails. The child names
                // are looked up without a namespace.
                foreach (var item in ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("activity").Elements("payments").ToList())
                {
                    foreach (var item2 in item.Elements("field"))
                    {
                        // Removing the dot turns "30.00" into 3000 coins. This only matches coins
                        // when the value carries exactly two fractional digits.
                        var amount = Convert.ToInt32(item2.Element("deposit").Value.Replace(".", string.Empty));
                        // Change is this deposit minus the whole receipt total. Each payment line
                        // subtracts the full total, and the result is negative when the deposit is
                        // short; for example, a deposit of 3000 on a 2500 total gives 500.
                        payments.Add(new Payment()
                        {
                            TypePayment = Convert.ToByte(item2.Element("type").Value),
                            AmountInCoins = amount,
                            SurrenderInCoins = amount - countOfTovars,
                            NameTypePayment = Enums.ConvertTypeToPaymentType.ConvertFromDecimal(Convert.ToInt32(item2.Element("type").Value)).ToString()
                        });
                    }
                }
            }

            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
            {
                foreach (var item in ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("data").Elements("payments").ToList())
                {
                    foreach (var item2 in item.Elements("field"))
                    {
                        var amount = Convert.ToInt32(item2.Element("deposit").Value.Replace(".", string.Empty));
                        payments.Add(new Payment()
                        {
                            TypePayment = Convert.ToByte(item2.Element("type").Value),
                            AmountInCoins = amount,
                            SurrenderInCoins = amount - countOfTovars,
                            NameTypePayment = Enums.ConvertTypeToPaymentType.ConvertFromDecimal(Convert.ToInt32(item2.Element("type").Value)).ToString()
                        });
                    }
                }
            }

            return payments;
        }
        /// <summary>
        /// Maps payment codes 0 to 9 to fixed labels; any other code yields an empty string.
        /// </summary>
        string TypePay(byte data)
        {
            string TypeOfPayment = string.Empty;

            switch (data)
            {
                case 0:
                    TypeOfPayment = "NUMERAR";
                    break;
                case 1:
                    TypeOfPayment = "CU CARD";
                    break;
                case 2:
                    TypeOfPayment = "CREDIT";
                    break;
                case 3:
                    TypeOfPayment = "CU BON";
                    break;
                case 4:
                    TypeOfPayment = "Programmable 1";
                    break;
                case 5:
                    TypeOfPayment = "Programmable 2";
                    break;
                case 6:
                    TypeOfPayment = "Programmable 3";
                    break;
                case 7:
                    TypeOfPayment = "Programmable 4";
                    break;
                case 8:
                    TypeOfPayment = "Programmable 5";
                    break;
                case 9:
                    TypeOfPayment = "Programmable 6";
                    break;
            }

            return TypeOfPayment;
        }
    }

    /// <summary>
    /// Registration data of the fiscal device: the factory number, NRII and IDNO.
    /// </summary>
    [DataContract]
    class RegistrationInfo
    {
        [DataMember(EmitDefaultValue = false)]
        public string FabricateNumber;

        [DataMember(EmitDefaultValue = false)]
        public string NRII;

        [DataMember(EmitDefaultValue = false)]
        public string IDNO;

        public RegistrationInfo() { }

        /// <summary>
        /// Needs 38 bytes. It reads ten bytes from 0 and ten from 11, so bytes 10 and 21 are
        /// skipped, then sixteen bytes from 22 behind an "IDN" prefix. Zero bytes are dropped from
        /// each field.
        /// </summary>
        public RegistrationInfo(byte[] buff)
        {
            FabricateNumber = Encoding.Default.GetString(buff.Skip(0).Take(10).Where(xt => xt != 0).ToArray());
            NRII = Encoding.Default.GetString(buff.Skip(11).Take(10).Where(xt => xt != 0).ToArray());
            IDNO = "IDN" + Encoding.Default.GetString(buff.Skip(22).Take(16).Where(xt => xt != 0).ToArray());
        }
    }

    /// <summary>
    /// A named payment-form total in coins, used for the per-form sums of a report.
    /// </summary>
    [DataContract]
    internal class SaleOnFormsPayment
    {
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int Value { get; set; }

        /// <summary>
        /// Reads per-form daily totals, taking "sum" under reports/daily/payments for "acps" and
        /// "total" under daily/payments1 for "acpsppgl". For "acpsppgl" it also adds the sale-point
        /// totals to the matching names. The root must carry one of the two attributes; otherwise
        /// paymentsOnForm stays null and the loop over it throws.
        /// </summary>
        public static List<SaleOnFormsPayment> Parse(XDocument xml)
        {
            var Payments = new List<SaleOnFormsPayment>();

            // The invariant culture is read-only, so it is cloned before its decimal separator is
            // set. The type code is then parsed with "." as the separator.
            var invariant = System.Globalization.CultureInfo.InvariantCulture.Clone() as System.Globalization.CultureInfo;
            invariant.NumberFormat.NumberDecimalSeparator = ".";
            var XmlnsDef = xml.Root.Name.Namespace;
            IEnumerable<XElement> paymentsOnForm = null;
            IEnumerable<XElement> paymentsSalePoint = null;
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
            {
                paymentsOnForm = paymentsOnForm = ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("reports").Element("daily").Element("payments").Elements("field");
            }

            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
            {
                paymentsOnForm = paymentsOnForm = ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("daily").Element("payments1").Elements("field");

                // Element returns only the first match, so only the first petrochemicals field's
                // payments are merged.
                paymentsSalePoint = ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("daily").Element("petrochemicals").Element("field").Element("payments").Elements("field");
            }

            List<SaleOnFormsPayment> saleOnFormsPayments = new List<SaleOnFormsPayment>();

            // These are collected separately and merged into Payments below by name.
            if (paymentsSalePoint != null)
            {
                foreach (var item in paymentsSalePoint)
                {
                    saleOnFormsPayments.Add(new SaleOnFormsPayment()
                    {
                        Name = Enums.ConvertTypeToPaymentType.ConvertFromDecimal(Convert.ToDecimal(item.Element("type").Value, invariant)).ToString(),
                        Value = Convert.ToInt32(item.Element("total").Value.Replace(".", string.Empty)),
                    });
                }
            }

            foreach (var item in paymentsOnForm)
            {
                // The attribute check runs for each item. If both attributes are present, each
                // field is added twice, once with "sum" and once with "total".
                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
                {
                    Payments.Add(new SaleOnFormsPayment()
                    {
                        Name = Enums.ConvertTypeToPaymentType.ConvertFromDecimal(Convert.ToDecimal(item.Element("type").Value, invariant)).ToString(),
                        Value = Convert.ToInt32(item.Element("sum").Value.Replace(".", string.Empty)),
                    });
                }

                if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
                {
                    Payments.Add(new SaleOnFormsPayment()
                    {
                        Name = Enums.ConvertTypeToPaymentType.ConvertFromDecimal(Convert.ToDecimal(item.Element("type").Value, invariant)).ToString(),
                        Value = Convert.ToInt32(item.Element("total").Value.Replace(".", string.Empty)),
                    });
                }


            }

            // Every form name must also appear among the sale-point totals, or First throws
            // InvalidOperationException. Example: NUMERAR 1000 on the form plus NUMERAR 250 at the
            // sale point gives 1250.
            if (saleOnFormsPayments.Any())
            {
                foreach (var item in Payments)
                {
                    item.Value += saleOnFormsPayments.First(x => x.Name.Equals(item.Name)).Value;


                }

            }

            // Moves the first NUMERAR entry to index 0 and keeps the other entries in their order.
            if (Payments.Any(x => x.Name.Equals("NUMERAR")))
            {
                var cash = Payments.First(x => x.Name.Equals("NUMERAR"));

                Payments.Remove(cash);

                Payments.Insert(0, cash);
            }

            return Payments;

        }

    }

    /// <summary>
    /// A Z or X report built either from a fixed binary layout or from an XML document.
    /// </summary>
    [DataContract]
    class ReportZ
    {
        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte SectorCount { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime SendDateTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime RecieveDateTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int ReportNumber { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime ReportDateTime { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int CountsChecksSales { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int CountsChecksReturn { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ReportZTaxes[] ReportTaxes { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public SaleOnFormsPayment[] SaleOnFormsPaymentInCoins { get; set; }

        /// <summary>
        /// IssuedOnFormsPaymentInCoins and CashierName are filled only from the byte layout and are
        /// not serialized.
        /// </summary>
        public int[] IssuedOnFormsPaymentInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int ServiceIntroductionInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int ServiceIssuanceInCoins { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public RegistrationInfo RegistrationInfo { get; set; }

        public string CashierName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public MacSection MacSection { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string MD5 { get; set; }

        public ReportZ()
        {

        }

        /// <summary>
        /// The buffer needs at least 458 bytes so that MacSection gets its full 27 bytes. Shorter
        /// Skip/Take slices do not throw, but the MacSection constructor does. Times are seconds
        /// added to a fixed local epoch.
        /// </summary>
        public ReportZ(byte[] buffer, List<string> PaymentNames)
        {
            var typeOperations = new TypeOperations();
            var typeBon = new TypeBon();

            TypeOperation = typeOperations.TypeOfOperation(buffer[0]);
            SectorCount = buffer[1];
            SendDateTime = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 2));
            RecieveDateTime = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 6));
            // Read as 16 bits, so stored values above 32767 come out negative.
            ReportNumber = BitConverter.ToInt16(buffer, 10);
            ReportDateTime = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 12));
            CountsChecksSales = BitConverter.ToInt32(buffer, 16);
            CountsChecksReturn = BitConverter.ToInt32(buffer, 20);

            // Eight tax blocks of 31 bytes span offsets 24 to 271; block 3, for example, starts at
            // 24 + 3 × 31 = 117.
            ReportTaxes = new ReportZTaxes[8];
            int multiByteTeX = 31;
            for (int i = 0; i < 8; i++)
            {
                ReportTaxes[i] = new ReportZTaxes(buffer.Skip(24 + i * multiByteTeX).Take(multiByteTeX).ToArray());
            }

            SaleOnFormsPaymentInCoins = new SaleOnFormsPayment[10];

            // Ten 4-byte sale totals are read from offsets 272 to 311. PaymentNames must hold at
            // least ten names, in device order.
            for (int i = 0; i < 10; i++)
            {
                SaleOnFormsPaymentInCoins[i] = new SaleOnFormsPayment() { Name = PaymentNames[i], Value = BitConverter.ToInt32(buffer, 272 + 4 * i) };
            }
            IssuedOnFormsPaymentInCoins = new int[10];
            // Ten issued totals are read from offset 312, so the last one ends at 351.
            for (int i = 0; i < 10; i++)
            {
                IssuedOnFormsPaymentInCoins[i] = BitConverter.ToInt32(buffer, 312 + 4 * i);
            }
            // The two service totals occupy 352 to 359. Bytes 360 to 376 are not read.
            ServiceIntroductionInCoins = BitConverter.ToInt32(buffer, 352);
            ServiceIssuanceInCoins = BitConverter.ToInt32(buffer, 356);
            // The registration record takes 377 to 414, the cashier name 415 to 430, the MAC
            // section 431 to 457, and the 16 hash bytes from 458 are stored as Base64.
            RegistrationInfo = new RegistrationInfo(buffer.Skip(377).Take(38).ToArray());
            CashierName = Encoding.Default.GetString(buffer.Skip(415).Take(16).Where(xt => xt != 0).ToArray());
            MacSection = new MacSection(buffer.Skip(431).Take(27).ToArray());
            MD5 = Convert.ToBase64String(buffer.Skip(458).Take(16).ToArray());
        }

        /// <summary>
        /// Uses the element under Body as the report and its "card" child as the fiscal register. A
        /// type other than "1" or "2" leaves TypeOperation null.
        /// </summary>
        public ReportZ(XDocument xml)
        {
            var typeOperations = new TypeOperations();
            var typeBon = new TypeBon();

            var XmlnsDef = xml.Root.Name.Namespace;

            var report = (XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode;
            var fiscalRegister = ((XContainer)xml.Root.Elements(XmlnsDef + "Body").First().FirstNode).Element("card");

            if (report.Element("type").Value == "1")
                TypeOperation = "Z-отчет (пакет Z-отчета)";
            if (report.Element("type").Value == "2")
                TypeOperation = "X-отчет (пакет X-отчета)";

            // Keeps the first byte of the id's encoding, which is its low byte on a little-endian
            // machine; for example, id 300 gives 44.
            SectorCount = BitConverter.GetBytes(Convert.ToInt32(report.Element("id").Value))[0];
            // The send, receive and report times all come from the same datetime element.
            SendDateTime = (DateTime)report.Element("datetime");
            RecieveDateTime = (DateTime)report.Element("datetime");
            // Values above 32767 wrap through the short cast; for example, 70000 becomes 4464.
            ReportNumber = (short)(int)report.Element("report");
            ReportDateTime = (DateTime)report.Element("datetime");
            // If neither attribute is present, the sales count and the service totals stay 0.
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acps")))
            {
                CountsChecksSales = (int)report.Element("reports").Element("daily").Element("receipts").Element("field").Element("count");
                ServiceIntroductionInCoins = Convert.ToInt32(report.Element("reports").Element("daily").Element("totals").Element("introduced").Value.Replace(".", string.Empty));
                ServiceIssuanceInCoins = Convert.ToInt32(report.Element("reports").Element("daily").Element("totals").Element("issued").Value.Replace(".", string.Empty));
            }
            if (xml.Root.Attributes().Any(x => x.Name.LocalName.Equals("acpsppgl")))
            {
                CountsChecksSales = (int)report.Element("daily").Element("receipts").Element("field").Element("count");
                ServiceIntroductionInCoins = Convert.ToInt32(report.Element("daily").Element("totals").Element("in").Value.Replace(".", string.Empty));
                ServiceIssuanceInCoins = Convert.ToInt32(report.Element("daily").Element("totals").Element("out").Value.Replace(".", string.Empty));
            }

            // The XML path has no return count, so it is set to zero.
            CountsChecksReturn = 0;

            ReportTaxes = ReportZTaxes.Parse(xml).ToArray();
            SaleOnFormsPaymentInCoins = SaleOnFormsPayment.Parse(xml).ToArray();
            // IDNO joins the name, address and idnx, while both FabricateNumber and NRII take the
            // factory value.
            RegistrationInfo = new RegistrationInfo() { IDNO = fiscalRegister.Element("name").Value + " " + fiscalRegister.Element("address").Value + " IDNO " + fiscalRegister.Element("idnx").Value, FabricateNumber = fiscalRegister.Element("factory").Value, NRII = fiscalRegister.Element("factory").Value };
            // A zero buffer gives a MAC section of zeros, since the XML holds no MAC data.
            MacSection = new MacSection(new byte[44]);
            // A fixed literal, not a hash computed from this document.
            MD5 = "Pz6FxwRhVBa5UZqilslFBg==<";
        }



    }
}
