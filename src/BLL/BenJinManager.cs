/*
 * Works out equal-principal repayment, where each month repays loan/months of principal plus
 * interest on the balance still owed, so payments fall by a fixed step. GetLoanMonthInfos builds
 * the schedule, Calc the totals, CalcPaid the position after some payments, and CalcMonths and
 * GetFirstMonth invert the first-month formula. Methods taking rate divide an annual fraction by
 * 12, while CalcMonths and GetFirstMonth take the monthly rate directly.
 */
using System;
using System.Collections.Generic;
using SolteZa.Model;

namespace SolteZa.BLL
{
    public class BenJinManager
    {
        public static List<LoanMonthInfo> GetLoanMonthInfos(double loan, int months, double rate)
        {
            List<LoanMonthInfo> ret = new List<LoanMonthInfo>();
            double monthRate = rate/12;
            //每月本金
            double payCapital = loan/months;

            //余款
            double leftCaptial = loan;

            for (int i = 1; i <= months; i++)
            {
                LoanMonthInfo loanMonthInfo = new LoanMonthInfo();
                loanMonthInfo.Index = i;
                loanMonthInfo.Captial = payCapital;
                // Interest is charged on the balance before this month's principal comes off. Loan
                // 120000, 12 months and rate 0.12 give 1200 interest in month 1 and 1100 in month
                // 2.
                double interest = leftCaptial*monthRate;
                loanMonthInfo.Interest = interest;
                loanMonthInfo.Total = interest + payCapital;
                // The balance is recomputed from the loan instead of decremented, so rounding
                // error does not build up from month to month.
                leftCaptial = loan - payCapital*i;
                loanMonthInfo.LeftCaptial = leftCaptial;
                ret.Add(loanMonthInfo);
            }

            return ret;
        }

        public static LoanInfo Calc(double loan, int months, double rate)
        {
            double monthRate = rate / 12;
            LoanInfo ret = new LoanInfo();
            ret.Loan = loan;
            ret.Months = months;
            ret.Rate = rate;
            double payCapital = loan/months;
            double totalInterest = 0;
            for (int i = 1; i <= months; i++)
			{
                // This is the balance before month i's payment. In the 120000/12/0.12 example this
                // gives FirstMonth 11200, Decline 100 and total interest 7800.
                double leftCaptical = loan - payCapital*(i-1);
                double interest = leftCaptical*monthRate;
                double thisMonth = payCapital + interest; // 本月还款
                if (i == 1)
                {
                    ret.FirstMonth = thisMonth;
                }
                if (i == 2)
                {
                    // Decline is set only when there is a second month, so a one-month loan keeps
                    // the 0 from the LoanInfo constructor.
                    ret.Decline = ret.FirstMonth - thisMonth;
                }

                totalInterest += interest;
			}

            ret.Interest = totalInterest;
            ret.Total = loan + totalInterest;
            return ret;
        }

        /// <summary>
        /// 已知每月还款，贷款金额，利率，求月数
        /// </summary>
        /// <param name="firstMonth"></param>
        /// <param name="loan"></param>
        /// <param name="monthRate"></param>
        /// <returns></returns>
        public static int CalcMonths(double firstMonth, double loan, double monthRate)
        {
            // Solves firstMonth = loan/m + loan*monthRate for m and rounds up, so 11200, 120000
            // and 0.01 give 12. firstMonth must exceed loan*monthRate for a positive count.
            double m1 = loan/(firstMonth - loan*monthRate);
            return (int)Math.Ceiling(m1);
        }

        public static double GetFirstMonth(double loan, double monthRate, int months)
        {
            return loan/months + loan*monthRate;
        }

        public static double GetLeftCaptical(double loan, int months, double rate, int monthIndex)
        {
            double captialMonth = loan/months;
            return loan - captialMonth*monthIndex;
        }

        public static void CalcPaid(TiQianInfo tiQianInfo)
        {
            double rate = tiQianInfo.Rate;
            int months = tiQianInfo.Months;
            double loan = tiQianInfo.Loan;
            int monthsPaid = tiQianInfo.MonthsPaid;

            double monthRate = rate/12;
            double captialMonth = loan/months;
            double leftCaptial = loan;
            double interestPaid = 0;
            double paid = 0;
            for (int i = 1; i <= months; i++)
            {
                if (i > monthsPaid)
                {
                    break;
                }

                double interest = leftCaptial*monthRate;
                interestPaid += interest;
                paid += interest + captialMonth;
                // In the example, after monthsPaid 2 interestPaid is 2300, paid is 22300 and the
                // balance is 100000.
                leftCaptial = loan - captialMonth*i;
            }

            tiQianInfo.LeftCapital = leftCaptial;
            tiQianInfo.CapitalPaid = captialMonth * monthsPaid;
            tiQianInfo.InterestPaid = interestPaid;
            tiQianInfo.Paid = paid;
        }
    }
}
