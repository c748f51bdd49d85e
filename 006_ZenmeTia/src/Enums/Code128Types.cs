namespace ZenmeTia.Enums
    {
    //Поддерживаются типы штрихкодов: Code128A и Code128C
    public enum Code128Types
        {
        /// <summary>
        /// Values match the codes sent to the printer, so they must not be renumbered.
        /// </summary>
        A = 0,
        C = 1
        }
    }
