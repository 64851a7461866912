using System.Globalization;

public static class Formatter
{
    /// <summary>
    /// The value with thousands separated by commas: 1234 gives "1,234".
    /// </summary>
    public static string commaSep(float value, int decimals = 0)
    {
        return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
    }
}
