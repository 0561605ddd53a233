namespace Utilities
{
    /// <summary>
    /// Parsing helpers.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The number that the string holds, else the default.
        /// </summary>
        public static long LongTryParseOrDefault(string value, long defaultValue)
        {
            return long.TryParse(value, out long result) ? result : defaultValue;
        }
    }
}
