/*
 * Finds the loan amount a given monthly payment can carry. Type 0 discounts a constant payment
 * over the months. Any other type treats payment as the first month of an equal-principal plan.
 */
using System;

namespace SolteZa.BLL
{
    public class AblityManager
    {
        public static double Calc(int type, double cash, double payment, int months, double rate)
        {
            double monthRate = rate/12;
            return type == 0 ? benXi(payment, months, monthRate) : benJin(payment, months, monthRate);
        }

        private static double benXi(double payment, int months, double monthRate)
        {
            if (monthRate == 0)
            {
                return payment*months;
            }

            return payment*
                   (Math.Pow(1 + monthRate, months) - 1)/
                   (monthRate*Math.Pow(1 + monthRate, months));
        }

        private static double benJin(double payment, int months, double monthRate)
        {
            // Example: payment 1100, 100 months, monthRate 0.001 gives 110000 / 1.1 = 100000.
            return (payment*months)/
                   (1 + monthRate*months);
        }
    }
}
