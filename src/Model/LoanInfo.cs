using System;

namespace SolteZa.Model
{
    /// <summary>
    /// Filled by BenXiManager.Calc or BenJinManager.Calc. Rate is annual as a fraction and is shown
    /// multiplied by 100.
    /// </summary>
    [Serializable]
    public class LoanInfo
    {
        public LoanInfo()
        {
            Loan = 0;
            Rate = 0;
            Months = 0;
            FirstMonth = 0;
            // Decline stays 0 for equal instalments and for a one-month term.
            Decline = 0;
            Interest = 0;
            Total = 0;
        }

        #region Public Properties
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
        /// 首月还款
        /// </summary>
        public double FirstMonth { get; set; }

        /// <summary>
        /// 月递减
        /// </summary>
        public double Decline { get; set; }

        /// <summary>
        /// 利息总额
        /// </summary>
        public double Interest { get; set; }

        /// <summary>
        /// 还款总额
        /// </summary>
        public double Total { get; set; }
        #endregion Public Properties
    }
}
