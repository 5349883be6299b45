/*
 * Works out equal-installment repayment: a constant payment from getPaymentMonth covers the
 * month's interest on the remaining balance, and the rest reduces principal. Every public method
 * except CalcMonths derives that payment first and then walks the months with the same recurrence.
 * That recurrence charges interest on the balance and subtracts the principal part, so schedule,
 * totals, balances and paid amounts stay consistent. CalcMonths inverts the payment formula
 * instead, and it alone takes a monthly rate; the others take an annual fraction.
 */
using System;
using System.Collections.Generic;
using SolteZa.Model;

namespace SolteZa.BLL
{
    public class BenXiManager
    {
        public static List<LoanMonthInfo> GetLoanMonthInfos(double loan, int months, double rate)
        {
            List<LoanMonthInfo> ret = new List<LoanMonthInfo>();
            double monthRate = rate / 12;
            double monthPayment = getPaymentMonth(loan, months, monthRate);
            double leftCaptial = loan;
            for (int i = 1; i <= months; i++)
            {
                LoanMonthInfo loanMonthInfo = new LoanMonthInfo();
                loanMonthInfo.Index = i;
                loanMonthInfo.Total = monthPayment;
                // Example: loan 1000, 2 months, monthly rate 0.1 gives a payment of 576.19. Month
                // 1 charges 100 interest and repays 476.19, leaving 523.81, and month 2 clears it.
                double interest = leftCaptial*monthRate;
                loanMonthInfo.Interest = interest;
                double captial = monthPayment - interest;
                loanMonthInfo.Captial = captial;
                // The balance is decremented, so after the last month it is zero only up to
                // floating-point error.
                leftCaptial -= captial;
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
            double monthPayment = getPaymentMonth(loan, months, monthRate);
            ret.FirstMonth = monthPayment;
            // The payment never changes, so there is no monthly decline.
            ret.Decline = 0;
            ret.Interest = getTotalInterest(months, monthRate, loan, monthPayment);
            ret.Total = ret.Loan + ret.Interest;
            return ret;
        }

        /// <summary>
        ///  得到总利息
        /// </summary>
        /// <param name="months"></param>
        /// <param name="monthRate"></param>
        /// <param name="loan"></param>
        /// <param name="monthPayment"></param>
        /// <returns></returns>
        private static double getTotalInterest(int months, double monthRate, double loan, double monthPayment)
        {
            double leftCaptical = loan;
            double totalInterest = 0;
            for (int i = 1; i <= months; i++)
            {
                // This is the same recurrence as the schedule; for the 1000/2/0.1 example it sums
                // 100 + 52.38 = 152.38.
                double interest = leftCaptical * monthRate;
                leftCaptical -= monthPayment - interest;
                totalInterest += interest;
            }

            return totalInterest;
        }

        /// <summary>
        /// 已知贷款金额，利率，还款月数，求每月还款
        /// </summary>
        /// <param name="loan"></param>
        /// <param name="monthRate"></param>
        /// <param name="months"></param>
        /// <returns></returns>
        private static double getPaymentMonth(double loan, int months, double monthRate)
        {
            // With no interest the payment is an even split of the loan; the general formula would
            // otherwise divide zero by zero.
            if (monthRate == 0)
            {
                return loan / months;
            }

            //贷款金额*各月利率*(1+各月利率)^还款月数/((1+各月利率)^还款月数-1)
            return loan * monthRate * Math.Pow(1 + monthRate, months) /
                   (Math.Pow(1 + monthRate, months) - 1);
        }

        /// <summary>
        /// 已知每月还款，贷款金额，利率，求月数
        /// </summary>
        /// <param name="monthPayment"></param>
        /// <param name="loan"></param>
        /// <param name="monthRate"></param>
        /// <returns></returns>
        public static int CalcMonths(double monthPayment, double loan, double monthRate)
        {
            if (monthRate == 0)
            {
                return (int)Math.Ceiling(loan / monthPayment);
            }

            // From payment = loan*r*q^n/(q^n - 1) with q = 1 + r, we get q^n = payment/(payment -
            // loan*r), so n is the log base q of that, rounded up. The payment must exceed loan*r,
            // the first month's interest; 576.19, 1000 and 0.1 give 1.21, which is about 2 months.
            double m1 = monthPayment/(monthPayment - loan*monthRate);
            double baseNumber = 1 + monthRate;
            double log = Math.Log(m1, baseNumber);
            return (int)Math.Ceiling(log);
        }
        
        public static double GetLeftCaptical(double loan, int months, double rate, int monthIndex)
        {
            double monthRate = rate / 12;
            double monthPayment = getPaymentMonth(loan, months,monthRate);
            
            double leftCaptical = loan;
            for (int i = 1; i <= months; i++)
            {
                // The loop stops after monthIndex payments, and its bound also caps it at months.
                if (i > monthIndex)
                {
                    break;
                }

                double interest = leftCaptical* monthRate;
                double captial = monthPayment - interest;
                leftCaptical -= captial;
            }

            return leftCaptical;
        }

        public static void CalcPaid(TiQianInfo tiQianInfo)
        {
            double rate = tiQianInfo.Rate;
            int months = tiQianInfo.Months;
            double loan = tiQianInfo.Loan;
            int monthsPaid = tiQianInfo.MonthsPaid;

            double monthRate = rate / 12;
            double monthPayment = getPaymentMonth(loan, months,monthRate);
            
            double leftCaptical = loan;
            double interestPaid = 0;
            for (int i = 1; i <= months; i++)
            {
                if (i > monthsPaid)
                {
                    break;
                }

                double interest = leftCaptical* monthRate;
                interestPaid += interest;
                double captial = monthPayment - interest;
                leftCaptical -= captial;
            }

            tiQianInfo.LeftCapital = leftCaptical;
            // Capital repaid is the drop in balance, and Paid is the constant payment times
            // monthsPaid. After one month of the example that is 476.19 principal, 100 interest
            // and 576.19 paid.
            tiQianInfo.CapitalPaid = loan - leftCaptical;
            tiQianInfo.InterestPaid = interestPaid;
            tiQianInfo.Paid = monthPayment*monthsPaid;
        }
    }
}
