/*
 * Turns an operation-type byte into a Russian label; SalesOrReturn uses it for the first byte of
 * its binary record. Codes 0 to 15 cover the steps of a receipt: its start, sale, sale refusal,
 * discount, surcharge, payment, service deposit and withdrawal, comment, information, cancellation
 * and completion. Codes 32 and 48 name the personalization and Z-report packets.
 */
namespace ZenmeTia.Helpers
{
    class TypeOperations
    {
        public string TypeOfOperation(byte type)
        {
            string result = string.Empty;
            // Unlisted codes such as 16 or 50 keep the empty string. Codes 11, 12, 13 and 49
            // return a single space instead, so a caller that tests for an empty result catches
            // only the unlisted codes.
            switch (type)
            {
                case 0:
                    {
                        result = "Начало чека";
                        break;
                    }
                case 1:
                    {
                        result = "Продажа";
                        break;
                    }
                case 2:
                    {
                        result = "Отказ от продажи";
                        break;
                    }
                case 3:
                    {
                        result = "Скидка";
                        break;
                    }
                case 4:
                    {
                        result = "Надбавка";
                        break;
                    }
                case 5:
                    {
                        result = "Оплата";
                        break;
                    }
                case 6:
                    {
                        result = "Служебный внос";
                        break;
                    }
                case 7:
                    {
                        result = "Служебная выдача";
                        break;
                    }
                case 8:
                    {
                        result = "Комментарий";
                        break;
                    }
                case 9:
                    {
                        result = "Информация";
                        break;
                    }
                // Code 10 undoes only the last operation, while 14 cancels the whole receipt.
                case 10:
                    {
                        result = "Отказ от последней операции";
                        break;
                    }
                case 11:
                    {
                        result = " ";
                        break;
                    }
                case 12:
                    {
                        result = " ";
                        break;
                    }
                case 13:
                    {
                        result = " ";
                        break;
                    }
                case 14:
                    {
                        result = "Отмена чека";
                        break;
                    }
                case 15:
                    {
                        result = "Завершение чека";
                        break;
                    }
                // The codes jump from 15 to 32 and then to 48 and 49; nothing between them is
                // mapped.
                case 32:
                    {
                        result = "Персонализация (пакет персонализации)";
                        break;
                    }
                case 48:
                    {
                        result = "Z-отчет (пакет Z-отчета)";
                        break;
                    }
                case 49:
                    {
                        result = " ";
                        break;
                    }
            }
            return result;
        }
    }
}
