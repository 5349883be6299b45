/*
 * Works out the effect of repaying early after some regular payments, for either repayment type.
 * Calc first fills the original loan's totals and, through the manager's CalcPaid, the interest
 * and principal paid and the balance left. A partial prepayment then prices the reduced balance as
 * a new loan; otherwise the remainder counts as repaid at once. The saved interest is the original
 * loan's unpaid interest minus any interest on the new loan.
 */
using SolteZa.Model;

namespace SolteZa.BLL
{
    public class TiQianManager
    {
        private static LoanInfo getLoanInfo(int loanType, double loan, int months, double rate)
        {
            LoanInfo ret = null;
            if (loanType == 0)
            {
                ret = BenXiManager.Calc(loan, months, rate);
            }
            else
            {
                ret = BenJinManager.Calc(loan, months, rate);
            }

            return ret;
        }

        /// <summary>
        /// Takes an annual rate and divides it by 12, because both managers' CalcMonths expect a
        /// monthly rate.
        /// </summary>
        private static int calcMonths(int loanType, double monthPayment, double loan, double yearRate)
        {
            int ret = 0;
            double monthRate = yearRate/12;
            if (loanType == 0)
            {
                ret = BenXiManager.CalcMonths(monthPayment, loan, monthRate);
            }
            else
            {
                ret = BenJinManager.CalcMonths(monthPayment, loan, monthRate);
            }

            return ret;
        }

        private static double calcLeftCaptical(int loanType, double loan, int months, double rate, int monthsPaid)
        {
            double ret = 0;
            if (loanType == 0)
            {
                ret = BenXiManager.GetLeftCaptical(loan, months, rate, monthsPaid);
            }
            else
            {
                ret = BenJinManager.GetLeftCaptical(loan, months, rate, monthsPaid);
            }

            return ret;
        }

        private static void CalcPaid(int loanType, TiQianInfo tiQianInfo)
        {
            if (loanType == 0)
            {
                BenXiManager.CalcPaid(tiQianInfo);
            }
            else
            {
                BenJinManager.CalcPaid(tiQianInfo);
            }
        }

        /// <summary>
        /// 计算从月开始的信息
        /// </summary>
        /// <param name="loanType"></param>
        /// <param name="loan"></param>
        /// <param name="months"></param>
        /// <param name="rate"></param>
        /// <param name="monthsPaid">从第几个月开始提前还款</param>
        /// <param name="part">部分还款金额</param>
        /// <param name="once"></param>
        /// <param name="monthPayment2">0-还款期限不变；>是按额月还款计算月数</param>
        /// <param name="months2">如果月还款为0，新贷款月数</param>
        /// <param name="rate2"></param>
        /// <returns></returns>
        public static TiQianInfo Calc(int loanType, double loan, int months, double rate, int monthsPaid, double part, double once, double monthPayment2, int months2, double rate2)
        {
            TiQianInfo ret = new TiQianInfo();
            ret.Loan = loan;
            ret.Months = months;
            ret.Rate = rate;
            ret.MonthsPaid = monthsPaid;
            ret.Message = "";

            LoanInfo loanInfo = getLoanInfo(loanType, loan, months, rate);
            // For the constant-payment type this is the fixed payment; for the other type it is
            // the first month's payment.
            ret.MonthPayment = loanInfo.FirstMonth;
            ret.Decline = loanInfo.Decline;
            ret.Interest = loanInfo.Interest;
            ret.Total = loanInfo.Total;
            // Must come after the assignments above, since CalcPaid reads Loan, Months, Rate and
            // MonthsPaid from ret.
            CalcPaid(loanType, ret);

            ret.Part = part;
            ret.Once = once;

            ret.Loan2 = 0;
            ret.Rate2 = rate2;

            if (part > 0)
            {
                double leftCaptical = ret.LeftCapital;

                double newLoan = leftCaptical - ret.Part;
                // Stops with Message set, leaving the new-loan results other than Rate2 at their
                // defaults.
                if (newLoan < 0)
                {
                    ret.Message = string.Format("部分还款金额 {0} 不应大于剩余本金 {1}", ret.Part.ToString("N"), ret.LeftCapital.ToString("N"));
                    return ret;
                }

                if (monthPayment2 > 0)
                {
                    // A positive target payment replaces months2 with the term that payment needs
                    // on the new balance.
                    months2 = calcMonths(loanType, monthPayment2, newLoan, rate2);
                }

                LoanInfo loanInfo2 = getLoanInfo(loanType, newLoan, months2, rate2);
                ret.Loan2 = newLoan;
                ret.Months2 = months2;
                ret.Rate2 = rate2;
                ret.MonthPayment2 = loanInfo2.FirstMonth;
                ret.Decline2 = loanInfo2.Decline;
                ret.Interest2 = loanInfo2.Interest;
                ret.Total2 = loanInfo2.Total;

                // Example: equal-principal 120000, 12 months, rate 0.12 with two months paid gives
                // 7800 total interest, 2300 paid and 100000 left. A part of 40000 over 6 months at
                // 0.12 costs 2100, saving 3400.
                ret.InterestSaved = (ret.Interest - ret.InterestPaid) - loanInfo2.Interest;
            }
            else
            {
                // With no partial amount, all unpaid original interest counts as saved, 5500 in
                // the example, and Once is overwritten with the remaining balance.
                ret.InterestSaved = ret.Interest - ret.InterestPaid;
                ret.Once = ret.LeftCapital;
            }

            return ret;
        }
    }
}
