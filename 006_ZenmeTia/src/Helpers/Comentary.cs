/*
 * Decodes a free-text comment record from a binary frame. The operation and information type bytes
 * become labels through TypeOperations and TypeInformation, followed by a record number and up to
 * 112 bytes of text.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    [DataContract]
    internal class Comentary
    {
        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperations { get; set; } = default(int);

        #region  Properties   
        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public string TypeInformation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; } = default(int);

        [DataMember(EmitDefaultValue = false)]
        public string Text { get; set; } = default(string);
        #endregion  Properties

        #region  ContructorClasss 
        public Comentary()
        {
        }

        public Comentary(byte[] buff)
        {
            TypeOperations typeOperat = new TypeOperations();
            TypeInformation typeInfo = new TypeInformation();
            TypeOperation = typeOperat.TypeOfOperation(buff[0]);
            this.TypeInformation = typeInfo.TypeInfo(buff[1]);
            // Read as a signed 16-bit value, so the raw bytes FF FF give -1.
            NumberOfOperation = BitConverter.ToInt16(buff, 2);
            this.NumberOfOperations = NumberOfOperation;
            // Text occupies bytes 4 to 115; a shorter buffer yields shorter text, and every zero
            // byte is dropped before decoding.
            Text = Encoding.Default.GetString(buff.Skip(4).Take(112).ToArray().Where((xt => xt != 0)).ToArray());
        }
        #endregion ContructorClasss 
    }
}
