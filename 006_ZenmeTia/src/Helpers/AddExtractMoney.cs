/*
 * Builds one cash deposit or withdrawal record for DataContractSerializer output, either from a
 * binary frame of at least 12 bytes or from an XML document. The byte constructor decodes labels
 * through TypeOperations and TypePay and reads a counter and two amounts at fixed offsets. The two
 * static parsers set a fixed operation label and take only the total. Members left at their
 * defaults are dropped from the output because of EmitDefaultValue = false.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;

    [DataContract]
    internal class AddExtractMoney
    {
        #region  Properties   
        /// <summary>
        /// Not marked DataMember, so the serializer skips it; the byte constructor copies
        /// NumberOfOperation into it.
        /// </summary>
        public int NumberOfOperations { get; set; } = default(int);
        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);
        [DataMember(EmitDefaultValue = false)]
        public string TypePayment { get; set; } = default(string);
        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; } = default(int);
        [DataMember(EmitDefaultValue = false)]
        public int AmountInCoins { get; set; } = default(int);
        [DataMember(EmitDefaultValue = false)]
        public int AmountInMoneyBox { get; set; } = default(int);
        #endregion  Properties

        #region  ContructorClasss 
        public AddExtractMoney()
        {
        }

        /// <summary>
        /// Layout: byte 0 is the operation, byte 1 the payment type, an unsigned 16-bit number at
        /// 2, and two 32-bit amounts at 4 and 8, all in machine byte order.
        /// </summary>
        public AddExtractMoney(byte[] buff)
        {
            TypeOperations bonType = new TypeOperations();
            TypeOperation = bonType.TypeOfOperation(buff[0]);
            TypePayment = this.TypePay(buff[1]);
            NumberOfOperation = BitConverter.ToUInt16(buff, 2);
            this.NumberOfOperations = NumberOfOperation;
            AmountInCoins = BitConverter.ToInt32(buff, 4);
            AmountInMoneyBox = BitConverter.ToInt32(buff, 8);
        }
        #region ParseXML
        public static AddExtractMoney AddParse(XDocument xml)
        {
            AddExtractMoney machine = new  AddExtractMoney {TypeOperation = "Служебный внос" };
            XNamespace ns = xml.Root.Name.Namespace;

            // The first node under Body must be an element or the cast throws; data, activity and
            // total are looked up without a namespace, unlike Body.
            var body = xml.Root.Elements(ns + "Body").First().FirstNode;
            var data = ((XElement)body).Element("data");
            if (data == null)
                data = ((XElement)body).Element("activity");
            // Dropping the dot turns text such as 12.50 into 1250 coins, so the value is expected
            // to carry two decimal places.
            machine.AmountInCoins = Convert.ToInt32(data.Element("total").Value.Replace(".",string.Empty));
            machine.AmountInMoneyBox = 0;
            return machine;
        }

        public static AddExtractMoney RemoveParse(XDocument xml)
        {
            AddExtractMoney machine = new  AddExtractMoney {TypeOperation = "Служебная выдача" };
            XNamespace ns = xml.Root.Name.Namespace;
            var body = xml.Root.Elements(ns + "Body").First().FirstNode;
            var data = ((XElement)body).Element("data");

            if (data == null)
                data = ((XElement)body).Element("activity");
            machine.AmountInCoins = Convert.ToInt32(data.Element("total").Value.Replace(".", string.Empty));
            machine.AmountInMoneyBox = 0;
            return machine;
        }
        #endregion ParseXML

        #endregion ContructorClasss 

        /// <summary>
        /// Only 0 maps to a label; any other byte gives an empty string, which is still written
        /// because it differs from the null default.
        /// </summary>
        private string TypePay(byte data)
        {
            var result = string.Empty;
            if (data == 0)
            {
                result = "Наличные";
            }

            return result;
        }
    }
}
