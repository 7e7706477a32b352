namespace DevBMSStudio.Common
{
    /// <summary>
    /// Temperature units by their symbol and the conversion between them.
    /// </summary>
    public static class Temperature
    {
        public enum TmprType { NonTmpr, Celsius, Fahrenheit, AbsoluteTmpr }

        public static TmprType GetType(string unit)
        {
            switch (unit)
            {
                case "℃": return TmprType.Celsius;
                case "℉": return TmprType.Fahrenheit;
                case "K": return TmprType.AbsoluteTmpr;
                default: return TmprType.NonTmpr;
            }
        }

        /// <summary>
        /// Converts a value given in fromUnit into toUnit; unchanged unless both are temperatures.
        /// </summary>
        public static decimal Get(string toUnit, decimal value, string fromUnit)
        {
            TmprType from = GetType(fromUnit);
            TmprType to = GetType(toUnit);
            if (from == TmprType.NonTmpr || to == TmprType.NonTmpr)
                return value;

            decimal celsius = from == TmprType.Fahrenheit ? (value - 32) * 5 / 9 : from == TmprType.AbsoluteTmpr ? value - 273.15m : value;
            return to == TmprType.Fahrenheit ? celsius * 9 / 5 + 32 : to == TmprType.AbsoluteTmpr ? celsius + 273.15m : celsius;
        }
    }
}
