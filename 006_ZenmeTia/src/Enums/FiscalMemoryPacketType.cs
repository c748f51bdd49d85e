namespace ZenmeTia.Enums
    {
    public enum FiscalMemoryPacketType
        {
        /// <summary>
        /// Numbers are the packet type codes the printer expects when searching fiscal memory.
        /// </summary>
        ZReport = 0,//Поиск пакета наличия в ФП
        SaleReceipt = 1,//Продажный чек.
        ReturnReceipt = 2,//Чек возврата.
        ServiceReceipt = 3//Сервисный чек.
        }
    }
