/*
 * Holds one row of a repayment schedule: the month number, that month's payment split into
 * interest and principal, and the principal still owed afterwards.
 */
using System;

namespace SolteZa.Model
{
    [Serializable]
    public class LoanMonthInfo
    {
        /// <summary>
        /// The managers number rows from 1, and the report may renumber them to continue after a
        /// prepayment.
        /// </summary>
        public LoanMonthInfo()
        {
            Index = 0;
            Total = 0;
            Interest = 0;
            Captial = 0;
            LeftCaptial = 0;
        }

        #region  Public Properties
        /// <summary>
        /// 第几月
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 本月还款
        /// </summary>
        public double Total { get; set; }

        /// <summary>
        /// 本月利息
        /// </summary>
        public double Interest { get; set; }

        /// <summary>
        /// 本月本金
        /// </summary>
        public double Captial { get; set; }

        /// <summary>
        /// 本月本金余额
        /// </summary>
        public double LeftCaptial { get; set; }
        #endregion  Public Properties
    }
}
