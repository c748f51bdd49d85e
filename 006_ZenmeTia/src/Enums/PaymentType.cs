namespace ZenmeTia.Enums
    {
    /// <summary>
    /// Numbers are the payment codes sent to the printer, 0 to 15, and must match its payment
    /// table.
    /// </summary>
    public enum PaymentType
        {
        /// <summary>
        /// Плата Картой
        /// </summary>
        CARD = 0,
        /// <summary>
        /// Плата Ваучером
        /// </summary>
        VOUCHER = 1,
        /// <summary>
        /// Плата ЦЕК
        /// </summary>
        CEC = 2,
        /// <summary>Плата Наличными</summary>
        NUMERAR = 3,
        /// <summary>
        /// Плата Тичетом
        /// </summary>
        TICHET = 4,
        /// <summary>
        /// Плата ТМЕ
        /// </summary>
        TME = 5,
        /// <summary>
        /// Плата Абонаментом
        /// </summary>
        ABONAMENT = 6,
        /// <summary>
        /// Плата Аналог ИП
        /// </summary>
        ALT_IP = 7,
        /// <summary>
        /// Плата Креидитом
        /// </summary>
        CREDIT = 8,
        /// <summary>
        /// Плата Лизингом
        /// </summary>
        LEASING = 9,
        /// <summary>
        /// Плата Авансом
        /// </summary>
        AVANS = 10,
        /// <summary>
        /// Плата Аневросом
        /// </summary>
        ARVUNA = 11,
        /// <summary>
        /// Плата Гаж
        /// </summary>
        GAJ = 12,
        /// <summary>
        /// Плата КартойВС
        /// </summary>
        CARDVC = 13,
        /// <summary>
        /// Плата ТЕСТАРЕМЕТ
        /// </summary>
        TESTAREMET = 14,
        /// <summary>
        /// Плата АЛТМОД
        /// </summary>
        ALTMOD = 15
        }

    }
