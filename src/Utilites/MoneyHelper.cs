namespace Utilites
{
    /// <summary>
    /// Money as the lobby shows it: in full (1.234.567) or shortened (1,2M).
    /// </summary>
    public static class MoneyHelper
    {
        public static string FormatAbsoluteWithoutUnit(long money)
        {
            return Utils.formatNumber(money).Replace(',', '.');
        }

        public static string FormatNumberAbsolute(long money)
        {
            return Utils.formatNumber(money).Replace(',', '.');
        }

        public static string FormatRelativelyWithoutUnit(long money)
        {
            return Utils.abbreviateNumber(money, 1).Replace('.', ',');
        }
    }
}
