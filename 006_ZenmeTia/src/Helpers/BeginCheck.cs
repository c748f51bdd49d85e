/*
 * Decodes the record that opens a receipt, either from a binary frame of at least 114 bytes or
 * from an XML document with a card section. Both paths fill the same properties. The binary path
 * hands the registration and MAC blocks to RegistrationInfo and MacSection, while the XML path
 * builds RegistrationInfo from card fields and sets most other values to constants.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;

    [DataContract]
    internal class BeginCheck
    {
        #region    Properties

        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public byte SectorCount { get; set; } = default(byte);

        [DataMember(EmitDefaultValue = false)]
        public DateTime SendDateTime { get; set; } = default(DateTime);

        [DataMember(EmitDefaultValue = false)]
        public DateTime ReceiveDateTime { get; set; } = default(DateTime);

        [DataMember(EmitDefaultValue = false)]
        public int ReveiveCountData { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public string TypeCheck { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public DateTime CheckDateTime { get; set; } = default(DateTime);

        [DataMember(EmitDefaultValue = false)]
        public RegistrationInfo RegistrationInfo { get; set; } = default(RegistrationInfo);

        /// <summary>
        /// Without DataMember the cashier name stays in memory but is not serialized.
        /// </summary>
        public string CashierName { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public MacSection MacSection { get; set; } = default(MacSection);

        [DataMember(EmitDefaultValue = false)]
        public string MD5 { get; set; } = default(string);
        #endregion    Properties

        public BeginCheck()
        {
        }

        public BeginCheck(byte[] buffer)
        {
            TypeOperations typeOperat = new TypeOperations();
            TypeBon bon = new TypeBon();
            this.TypeOperation = typeOperat.TypeOfOperation(buffer[0]);
            this.SectorCount = buffer[1];
            // Times are 32-bit second counts from local midnight on 1 January 2000, so a count of
            // 86400 gives 2 January 2000.
            this.SendDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 2));
            this.ReceiveDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 6));
            this.ReveiveCountData = BitConverter.ToInt16(buffer, 10);
            this.TypeCheck = bon.TypeCheck(buffer[12]);
            this.CheckDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(BitConverter.ToInt32(buffer, 13));
            this.RegistrationInfo = new RegistrationInfo(buffer.Skip(17).Take(38).ToArray());
            // Every zero byte in the 16-byte field is dropped, not only trailing padding, before
            // the bytes are decoded with the platform default encoding.
            this.CashierName = System.Text.Encoding.Default.GetString(buffer.Skip(55).Take(16).Where((xt => xt != 0)).ToArray());
            this.MacSection = new MacSection(buffer.Skip(71).Take(27).ToArray());
            // The 16 bytes at offset 98, ending at 114, are stored as Base64 text.
            this.MD5 = Convert.ToBase64String(buffer.Skip(98).Take(16).ToArray());
        }

        #region ParseXML
        public BeginCheck(XDocument xml, TypeCheck type)
        {
            TypeOperations typeOperat = new TypeOperations();
            TypeBon bon = new TypeBon();
            XNamespace ns = xml.Root.Name.Namespace;
            var body = xml.Root.Elements(ns + "Body").First().FirstNode;
            var card = ((XElement)body).Element("card");
            this.TypeOperation = "Начало чека";
            this.SectorCount = 2;
            // The epoch is not the DateTime default, so these times are still serialized, whereas
            // the zero count set below is omitted.
            this.SendDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            this.ReceiveDateTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            this.ReveiveCountData = 0;
            // The enum is fully qualified because inside this class the name TypeCheck refers to
            // the string property.
            if (type == ZenmeTia.Helpers.TypeCheck.PaymentCheck)
            {
                this.TypeCheck = "Чек продаж";
            }
            else
            {
                this.TypeCheck = "Служебный чек";
            }

            // The explicit conversion throws if datetime is missing or is not a valid XML date.
            this.CheckDateTime = (DateTime)((XElement)body).Element("datetime");
            RegistrationInfo regInfo = new RegistrationInfo();
            regInfo.IDNO = card.Element("name").Value + " " + card.Element("address").Value + " IDNO " + card.Element("idnx").Value;
            regInfo.FabricateNumber = card.Element("factory").Value;
            // The fabrication number and NRII both come from the factory element.
            regInfo.NRII = card.Element("factory").Value;
            this.RegistrationInfo = regInfo;
            // Here MacSection is built from 44 zero bytes, while the binary path passes it 27
            // bytes.
            this.MacSection = new MacSection(new byte[44]);
            this.MD5 = "Pz6FxwRhVBa5UZqilslFBg==<";
        }
        #endregion ParseXML
    }
}
