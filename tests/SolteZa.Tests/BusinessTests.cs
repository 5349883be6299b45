/*
 * Checks the business calculators and formatting helpers directly, without a request: a refused
 * part prepayment, loan size from a monthly payment, and rate and money formats.
 */
using System;
using SolteZa.BLL;
using SolteZa.Model;
using SolteZa.Utils;
using Xunit;

namespace SolteZa.Tests
{
    public class BusinessTests
    {
        [Fact]
        public void TiQianRefusesPartAbovePrincipalLeft()
        {
            // 60,000 exceeds the 50,623.67 principal left after six payments, so a message is set
            // and both new figures stay 0.
            TiQianInfo info = TiQianManager.Calc(0, 100000, 12, 0.05, 6, 60000, 0, 0, 6, 0.05);

            Assert.Equal("部分还款金额 60,000.00 不应大于剩余本金 50,623.67", info.Message);
            Assert.Equal(0, info.Loan2);
            Assert.Equal(0, info.MonthPayment2);
        }

        [Theory]
        [InlineData(0, 8560.748178846747, 0.05, 100000)]
        [InlineData(1, 10600, 0.06, 120000)]
        public void AblityAffordsLoanFromMonthlyPayment(int type, double payment, double rate, double loan)
        {
            // This runs the report the other way: a payment of 8,560.748… gives back 100,000, and
            // a first payment of 10,600 gives back 120,000.
            Assert.Equal(loan, AblityManager.Calc(type, 0, payment, 12, rate), 6);
        }

        [Fact]
        public void CommonRatesAndFormats()
        {
            // 6 becomes 6 / 100 / 12 = 0.005, and FDT keeps only year and month.
            Assert.Equal(0.005, Common.MonthRate(6), 15);
            Assert.Equal("2.35", Common.FormatMoney(2.345));
            Assert.Equal("-2.35", Common.FormatMoney2(-2.345));
            Assert.Equal("1,234,567.89", new Common().FM(1234567.885));
            Assert.Equal("2027年01月", new Common().FDT(new DateTime(2027, 1, 31)));
        }
    }
}
