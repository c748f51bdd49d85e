/*
 * Holds a receipt cancellation read from a binary record: an operation code byte mapped through
 * TypeOperations and a four-byte operation number at offset 1.
 */
namespace ZenmeTia.Helpers
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    internal class CancelCheck
    {
        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperations { get; set; } = default(int);

        #region  Properties   

        [DataMember(EmitDefaultValue = false)]
        public string TypeOperation { get; set; } = default(string);

        [DataMember(EmitDefaultValue = false)]
        public int NumberOfOperation { get; set; } = default(int);
        #endregion  Properties

        #region  ContructorClasss 
        public CancelCheck()
        {
        }

        public CancelCheck(byte[] buff)
        {
            TypeOperations bonType = new TypeOperations();
            TypeOperation = bonType.TypeOfOperation(buff[0]);
            NumberOfOperation = BitConverter.ToInt32(buff, 1);
            // Both properties carry DataMember attributes, so the same number is serialized under
            // both names.
            this.NumberOfOperations = NumberOfOperation;
        }
        #endregion ContructorClasss 
    }
}
