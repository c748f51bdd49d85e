namespace ZenmeTia.Enums
    {
    public enum FuelMeasure
        {
        /// <summary>
        /// Liters is 0, and cubic meters follows as 1 because it has no explicit value.
        /// </summary>
        Liter = 0,//Литры
        CubicMetr   //Кубические метры  
        }
    }
