namespace ZenmeTia.Enums
{
    /// <summary>
    /// Direction of the bytes written to the exchange log.
    /// </summary>
    internal static class DirectionOperation
    {
        public const byte Sending = 0;

        public const byte Receiving = 1;
    }
}
