namespace ZenmeTia.Helpers
    {
    /// <summary>
    /// Kind of receipt currently open; None means no receipt.
    /// </summary>
    internal enum TypeCheck
        {
        None,
        /// <summary>
        /// Чек оплаты
        /// </summary>
        PaymentCheck,
        /// <summary>
        /// Сервисный чек
        /// </summary>
        ServiceCheck
        }
    }
