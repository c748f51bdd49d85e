/*
 * Collects the parts of one packet and writes them as XML: receipt start and end, sales, returns,
 * discounts, cash movements, comments, payments, cancellation and Z report. WriteXml emits a
 * PacketNumber element, then serializes each part separately through Serialize and inserts the
 * resulting text unescaped with WriteRaw. Single parts sit in fields that stay null until set and
 * are skipped while null. Sales and Return are written as whole lists, and the other lists item by
 * item.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Xml;
    using System.Xml.Schema;

    [DataContract]
    internal class KsefPacket
    {
        /// <summary>
        /// Backing value for IdPacket, which reaches the serialized output only through
        /// PacketNumber.
        /// </summary>
        private int _idPacket;

        private BeginCheck _beginCheck;

        private DiscountOrIncrease _increase;

        private AddExtractMoney _addMoney;

        private AddExtractMoney _extractMoney;

        private Comentary _information;

        private EndCheck _endCheck;

        private ReportZ _reportZ;

        private CancelCheck _CancelCheck;

        /// <summary>
        /// Created with the object and never replaced, because the Sales and Return setters append
        /// into these lists.
        /// </summary>
        private List<SalesOrReturn> _sales = new List<SalesOrReturn>();

        private List<SalesOrReturn> _return = new List<SalesOrReturn>();
        public KsefPacket()
        {
        }

        #region  Properties   

        /// <summary>
        /// Text form of IdPacket, so 42 gives "42"; the setter discards what is assigned, so this
        /// value cannot be changed through the property.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string PacketNumber
        {
            get
            {
                return this.IdPacket.ToString();
            }

            set
            {
            }
        }

        /// <summary>
        ///     Номер пакета
        /// </summary>
        public int IdPacket
        {
            get
            {
                return this._idPacket;
            }

            set
            {
                this._idPacket = value;
            }
        }

        /// <summary>
        ///     Начало чека
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BeginCheck BeginCheck
        {
            get
            {
                return this._beginCheck;
            }

            set
            {
                this._beginCheck = value;
            }
        }

        /// <summary>
        ///     Продажа
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<SalesOrReturn> Sales
        {
            get
            {
                return this._sales;
            }

            set
            {
                // Assigning appends the given items to the existing list instead of replacing it;
                // assigning null throws ArgumentNullException from AddRange.
                this._sales.AddRange(value);
            }
        }

        /// <summary>
        ///     Возврат
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<SalesOrReturn> Return
        {
            get
            {
                return this._return;
            }

            set
            {
                this._return.AddRange(value);
            }
        }

        /// <summary>
        ///     Скидка/наценка без привязки к строке чека
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<DiscountOrIncrease> DiscountsOrIncreases { get; set; } = new List<DiscountOrIncrease>();

        /// <summary>
        ///     Скидка/наценка на последнюю транзакцию
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DiscountOrIncrease Increase
        {
            // Kept apart from the DiscountsOrIncreases list. Both serialize under the same
            // DiscountOrIncrease element name, so only their position in the WriteXml output tells
            // them apart.
            get
            {
                return this._increase;
            }

            set
            {
                this._increase = value;
            }
        }

        /// <summary>
        ///     Служебное внесение
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public AddExtractMoney AddMoney
        {
            // AddMoney and ExtractMoney share the AddExtractMoney type, so their serialized
            // elements have the same name and differ only in content such as TypeOperation.
            get
            {
                return this._addMoney;
            }

            set
            {
                this._addMoney = value;
            }
        }

        /// <summary>
        ///     Служебно выемка
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public AddExtractMoney ExtractMoney
        {
            get
            {
                return this._extractMoney;
            }

            set
            {
                this._extractMoney = value;
            }
        }

        /// <summary>
        ///     Оплата
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<Payment> Payments { get; set; } = new List<Payment>();

        /// <summary>
        ///     Комментарий
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<Comentary> Comentaries { get; set; } = new List<Comentary>();

        [DataMember(EmitDefaultValue = false)]
        public Comentary Information
        {
            // Serialized under the same Comentary element name as the items of Comentaries, but
            // written earlier, right after ExtractMoney.
            get
            {
                return this._information;
            }

            set
            {
                this._information = value;
            }
        }

        /// <summary>
        ///     Завершение чека
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public EndCheck EndCheck
        {
            get
            {
                return this._endCheck;
            }

            set
            {
                this._endCheck = value;
            }
        }

        /// <summary>
        ///     Аннулирование фислального чека
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public CancelCheck CancelCheck
        {
            get
            {
                return this._CancelCheck;
            }

            set
            {
                this._CancelCheck = value;
            }
        }

        /// <summary>
        ///     Отчет з закрытии смены
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ReportZ ReportZ
        {
            get
            {
                return this._reportZ;
            }

            set
            {
                this._reportZ = value;
            }
        }

        #endregion  Properties

        #region  IXmlSerializable   
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Parts are written in a fixed order, each one skipped when null. Sales and Return are
        /// never null, so they are always written, even when empty.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // The number is written raw, because the text of an int needs no escaping.
            writer.WriteStartElement("PacketNumber");
            writer.WriteRaw(this.IdPacket.ToString());
            writer.WriteEndElement();
            if (this.BeginCheck != null)
            {
                // Each part arrives as a complete element with its own namespace declarations and
                // is inserted verbatim, so Serialize must return well-formed text.
                writer.WriteRaw(this.Serialize(this.BeginCheck));
            }

            if (this.Sales != null)
            {
                // The whole list is serialized as one collection element, while Comentaries,
                // DiscountsOrIncreases and Payments below are written item by item.
                writer.WriteRaw(this.Serialize(this.Sales));
            }

            if (this.Return != null)
            {
                writer.WriteRaw(this.Serialize(this.Return));
            }

            if (this.Increase != null)
            {
                writer.WriteRaw(this.Serialize(this.Increase));
            }

            if (this.AddMoney != null)
            {
                writer.WriteRaw(this.Serialize(this.AddMoney));
            }

            if (this.ExtractMoney != null)
            {
                writer.WriteRaw(this.Serialize(this.ExtractMoney));
            }

            if (this.Information != null)
            {
                writer.WriteRaw(this.Serialize(this.Information));
            }


            if (this.EndCheck != null)
            {
                writer.WriteRaw(this.Serialize(this.EndCheck));
            }

            if (this.CancelCheck != null)
            {
                writer.WriteRaw(this.Serialize(this.CancelCheck));
            }

            if (this.ReportZ != null)
            {
                writer.WriteRaw(this.Serialize(this.ReportZ));
            }

            // These three lists are iterated without a null check, so their public setters must
            // not be given null.
            foreach (Comentary comentary in this.Comentaries)
            {
                writer.WriteRaw(this.Serialize(comentary));
            }

            foreach (DiscountOrIncrease disc in this.DiscountsOrIncreases)
            {
                writer.WriteRaw(this.Serialize(disc));
            }

            foreach (Payment payment in this.Payments)
            {
                writer.WriteRaw(this.Serialize(payment));
            }
        }
        #endregion  IXmlSerializable

        /// <summary>
        /// Serializes one object by its runtime type, so a List produces a collection element and a
        /// single part produces an element named after its class.
        /// </summary>
        private string Serialize(object dataToSerialize)
        {
            using (var stream = new MemoryStream())
            using (var reader = new StreamReader(stream))
            {
                // A new serializer is created on each call because the runtime type changes from
                // part to part.
                var ser = new DataContractSerializer(dataToSerialize.GetType());
                ser.WriteObject(stream, dataToSerialize);
                // The stream is rewound so the reader starts at the text that was just written.
                stream.Position = 0;
                // Removes an XML declaration and the xsi/xsd namespace declarations wherever they
                // appear in exactly this form, so the text can sit inside the packet; any other
                // form is left as it is.
                return reader.ReadToEnd().Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", string.Empty).Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", string.Empty);
            }
        }
    }
}
