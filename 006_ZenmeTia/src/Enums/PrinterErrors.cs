namespace ZenmeTia.Enums
    {
    /// <summary>
    /// Values are the error codes the printer returns; gaps in the numbering are codes this enum
    /// does not name.
    /// </summary>
    public enum PrinterErrors
        {
        /// <summary>
        /// Ошибок нет
        /// </summary>
        None = 0,
        /// <summary>
        /// Ошибка в принтере
        /// </summary>
        PrinterError = 1,
        /// <summary>
        /// Нет бумаги
        /// </summary>
        OutOfPaper = 2,
        /// <summary>
        /// Отказ ФП
        /// </summary>
        FiscalMemoryFailure = 4,
        /// <summary>
        /// Снижение напряжения питания
        /// </summary>
        ReducingSupplyVoltage = 6,
        /// <summary>
        /// ФП переполнена
        /// </summary>
        FiscalMemoryIsFull = 8,
        /// <summary>
        /// Персонализация не производилась
        /// </summary>
        ThereWasNoPersonalization = 10,
        /// <summary>
        /// Команда запрещена в этом режиме
        /// </summary>
        CommandIsProhibitedMode = 16,
        /// <summary>
        /// Ошибка программирования логотипа
        /// </summary>
        LogoProgrammingError = 19,
        /// <summary>
        /// Неверная длина строки
        /// </summary>
        IncorrectStringLength = 20,
        /// <summary>
        /// Неверный пароль
        /// </summary>
        WrongPassword = 21,
        /// <summary>
        /// Несуществующий номер
        /// </summary>
        NonExistentNumber = 22,
        /// <summary>
        /// Группа налогов не существует, налоги не вводились
        /// </summary>
        TaxGroupDoesNotExistTaxesWereNotIntroduced = 23,
        /// <summary>
        /// Вид оплаты не существует
        /// </summary>
        PayTypeDoesNotExist = 24,
        /// <summary>
        /// Недопустимые коды символов
        /// </summary>
        InvalidCharacterCodes = 25,
        /// <summary>
        /// Превышено количество налогов
        /// </summary>
        ExceedingNumberOfTaxes = 26,
        /// <summary>
        /// Сумма отрицательной продажи больше суммы продаж предыдущего чека
        /// </summary>
        NegativeSaleIsGreaterThanAmountOfPreviousCheckSales = 27,
        /// <summary>
        /// Ошибка в описании товара
        /// </summary>
        ErrorInArticleDescription = 28,
        /// <summary>
        /// Ошибка в формате даты и времени
        /// </summary>
        DatetimeFormatError = 30,
        /// <summary>
        /// Избыток регистраций чека
        /// </summary>
        ExcessRegistrationsCheck = 31,
        /// <summary>
        /// Переполнение емкости оложения расчета
        /// </summary>
        ExceedingCapacityOfCalculatedCost = 32,
        /// <summary>
        /// Переполнение регистра дневного оборота
        /// </summary>
        DailyTurnoverRegisterOverflow = 33,
        /// <summary>
        /// Переполнение регистра оплаты
        /// </summary>
        PayRegisterOverflow = 34,
        /// <summary>
        /// Выдаваемая сумма больше суммы в кассе
        /// </summary>
        AmountIssuedGreaterAmountCashDrawer = 35,
        /// <summary>
        /// Дата младше даты последнего Z отчета
        /// </summary>
        DateYoungerDatelastZreport = 36,
        /// <summary>
        /// Открыт чек оплаты, продажи запрещены
        /// </summary>
        PaymentReceiptOpenedSalesProhibited = 37,
        /// <summary>
        /// Открыт чек продаж, оплаты запрещены
        /// </summary>
        SalesReceiptOpenedPaymentsProhibited = 38,
        /// <summary>
        /// Команда запрещена, чек не открыт
        /// </summary>
        CommandProhibitedReceiptIsNotopened = 39,
        /// <summary>
        /// Переполнение памяти товаров
        /// </summary>
        ArticleMemoryOverflow = 40,
        /// <summary>
        /// Команда запрещена, до Z отчета
        /// </summary>
        CommandDisabledUntilZreport = 41,
        /// <summary>
        /// Команда запрещена до фискализаиии
        /// </summary>
        CommandProhibitedUntilFiscalization = 42,
        /// <summary>
        /// Сдача с этой оплаты запрещена
        /// </summary>
        ChangeFromThisPaymentProhibited = 43,
        /// <summary>
        /// Команда запрещена, чек открыт
        /// </summary>
        CommandDisabledCheckIsOpen = 44,
        /// <summary>
        /// Скидки/надбавки запрещены, проданных товаров не было
        /// </summary>
        DiscountsMarkupsProhibitedThereWereNoSales = 45,
        /// <summary>
        /// Команда запрещена, начаты оплаты
        /// </summary>
        CommandProhibitedAfterStartPayments = 46,
        /// <summary>
        /// Превышена длительность передачи данных более 72 часов
        /// </summary>
        ExceededDurationSendingDataMorethan72hours = 47,
        /// <summary>
        /// Нет ответа от модема
        /// </summary>
        NoResponseFromModem = 48,
        /// <summary>
        /// Закрытие чека запрещено, не зарегистрирована оплата по нефтепроду
        /// </summary>
        ClosingCheckProhibitedPaymentForOilProductHasNotRegistered = 51,
        /// <summary>
        /// Не установлен продукт
        /// </summary>
        ProductIsNotInstalled = 54,
        /// <summary>
        /// Сумма платежа не соответствует сумме продажи нефтепродукта
        /// </summary>
        AmountOfPaymentDoesNotMatchAmountOfSaleOfOilProduct = 55,
        /// <summary>
        /// Переполнение счетчиков нефтепродукта
        /// </summary>
        OverflowOfOilProductCounters = 56,
        /// <summary>
        /// Продажа нефтепродукта уже оплачена
        /// </summary>
        SaleOfOilProductHasAlreadyBeenPaid = 58,
        /// <summary>
        /// Продажа нефтепродукта с указанным номером не зарегистрирована
        /// </summary>
        SaleOfOilProductWithSpecifiedNumberIsNotRegistered = 59,
        /// <summary>
        /// Принтер не готов
        /// </summary>
        PrinterNotReady = 200,
        /// <summary>
        /// Ошибка модема
        /// </summary>
        ModemError = 201,
        /// <summary>
        /// Ошибка или переполнение фикс.памяти
        /// </summary>
        ErrorOrOverflowOfFiscalMemory = 202,
        /// <summary>
        /// Уменьшение напряжения рабочего питания
        /// </summary>
        ReductionOfOperatingSupplyVoltage = 204,
        /// <summary>
        /// Команда не существует или запрещена в этом режиме
        /// </summary>
        CommandDoesNotExistOrIsProhibitedInThisMode = 205,
        }
    }
