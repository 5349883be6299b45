using System;

namespace SolteZa.Model
{
    /// <summary>
    /// Input and result of TiQianManager.Calc. Loan, Rate, Months and MonthsPaid are inputs; the
    /// rest is filled there and by the CalcPaid methods. Months2 through Total2 are set only after
    /// a valid partial payment and otherwise keep their defaults.
    /// </summary>
    [Serializable]
    public class TiQianInfo
    {
        #region 贷款信息
        /// <summary>
        /// 贷款金额
        /// </summary>
        public double Loan { get; set; }

        /// <summary>
        /// 年利率
        /// </summary>
        public double Rate { get; set; }

        /// <summary>
        /// 贷款月数
        /// </summary>
        public int Months { get; set; }

        /// <summary>
        /// 月还款
        /// </summary>
        public double MonthPayment { get; set; }

        /// <summary>
        /// 月递减
        /// </summary>
        public double Decline { get; set; }

        /// <summary>
        /// 已还月数
        /// </summary>
        public int MonthsPaid { get; set; }

        /// <summary>
        /// 已代利息
        /// </summary>
        public double InterestPaid { get; set; }

        /// <summary>
        /// 总利息
        /// </summary>
        public double Interest { get; set; }

        /// <summary>
        /// 已代本金
        /// </summary>
        public double CapitalPaid { get; set; }

        /// <summary>
        /// 剩余本金
        /// </summary>
        public double LeftCapital { get; set; }

        /// <summary>
        /// 已还金额
        /// </summary>
        public double Paid { get; set; }

        /// <summary>
        /// 总费用
        /// </summary>
        public double Total { get; set; }
        #endregion

        #region 提前还款
        /// <summary>
        /// 一次性还款
        /// </summary>
        public double Once { get; set; }

        /// <summary>
        /// 部分还款
        /// </summary>
        public double Part { get; set; }

        #endregion

        #region 新贷款
        /// <summary>
        /// 新贷款金额
        /// </summary>
        public double Loan2 { get; set; }

        /// <summary>
        /// 新贷款年利率
        /// </summary>
        public double Rate2 { get; set; }

        /// <summary>
        /// 新贷款月数
        /// </summary>
        public int Months2 { get; set; }

        /// <summary>
        /// 月还款
        /// </summary>
        public double MonthPayment2 { get; set; }

        /// <summary>
        /// 月递减
        /// </summary>
        public double Decline2 { get; set; }

        /// <summary>
        /// 总利息
        /// </summary>
        public double Interest2 { get; set; }

        /// <summary>
        /// 总费用
        /// </summary>
        public double Total2 { get; set; }

        /// <summary>
        /// 节省利息
        /// </summary>
        public double InterestSaved { get; set; }

        /// <summary>
        /// Null until Calc runs, which sets it empty. Non-empty text means the part exceeded the
        /// balance and no new loan was computed.
        /// </summary>
        public string Message { get; set; }
        #endregion

    }
}
