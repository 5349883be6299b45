/*
 * Provides shared helpers that convert a yearly percentage rate to a monthly one and format money
 * and months for display.
 */
using System;

namespace SolteZa.Utils
{
    /// <summary>
    /// 公共库
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 年利率(百分数)换算为月利率
        /// </summary>
        /// <param name="yearRate">年利率(百分数)</param>
        /// <returns></returns>
        public static double MonthRate(double yearRate)
        {
            // Takes a percentage, not a fraction: 4.8 gives 0.004.
            return yearRate / 12 / 100;
        }

        public static string FormatMoney(double money)
        {
            // Rounds through decimal with halves away from zero, then formats to two decimals with
            // group separators. FormatMoney2 and FM do the same.
            return String.Format("{0:N2}",Math.Round((decimal)money, 2, MidpointRounding.AwayFromZero));
        }

        public static string FormatMoney2(double money)
        {
            return String.Format("{0:N2}", Math.Round((decimal)money, 2, MidpointRounding.AwayFromZero));
        }

        public string FM(double money)
        {
            return String.Format("{0:N2}", Math.Round((decimal)money, 2, MidpointRounding.AwayFromZero));
        }

        public string FDT(DateTime dt)
        {
            return dt.ToString("yyyy年MM月");
        }
    }
}
