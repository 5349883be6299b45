/*
 * Drives ReportManager with HttpRequest objects built from query strings and checks the summary
 * and table-row HTML it returns. The cases cover y=0 and y=1 loans, with and without f, a full
 * payoff at t, and a part payment p followed by either m2 or mp.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using SolteZa.BLL;
using Xunit;

namespace SolteZa.Tests
{
    public class ReportManagerTests
    {
        /// <summary>
        /// The empty first argument and the localhost URL only satisfy the HttpRequest constructor;
        /// the tests vary just the query string, and containDate is passed separately, as
        /// Report.aspx.cs derives it from f.
        /// </summary>
        private static ReportManager report(string query, bool containDate = true)
        {
            return new ReportManager(new HttpRequest("", "http://localhost/Report.aspx", query), containDate);
        }

        private static string[] rows(string html)
        {
            // The lookahead splits before each <tr without consuming it, so every piece keeps its
            // tag; the empty piece before the first row is dropped.
            return Regex.Split(html, "(?=<tr)").Where(row => row.Length > 0).ToArray();
        }

        [Fact]
        public void BenXiLoanWithDates()
        {
            ReportManager manager = report("y=0&l=100000&m=12&r=0.05&f=202701");

            string summary = manager.BuildSummary();
            Assert.Contains("每月还款</td><td class=\"tdRight\">8,560.75元", summary);
            Assert.Contains("利息总额</td><td class=\"tdRight\">2,728.98元", summary);
            Assert.Contains("还款总额</td><td class=\"tdRight\">102,728.98元", summary);

            string[] table = rows(manager.BuildTableRows());
            Assert.Equal(12, table.Length);
            // Month 1 at 5%: interest is 100,000 × 0.05 / 12 = 416.67, principal is 8,560.75 −
            // 416.67 = 8,144.08, and the balance is 91,855.92.
            Assert.Equal("<tr><td>1</td><td>2027年01月</td><td>8,560.75</td><td>416.67</td><td>8,144.08</td><td>91,855.92</td></tr>", table[0]);
            Assert.StartsWith("<tr><td>12</td><td>2027年12月</td>", table[11]);
            Assert.EndsWith("<td>0.00</td></tr>", table[11]);
        }

        [Fact]
        public void BenJinLoanWithoutDate()
        {
            ReportManager manager = report("y=1&l=120000&m=12&r=0.06", false);

            string summary = manager.BuildSummary();
            Assert.Contains("首月还款</td><td class=\"tdRight\">10,600.00元", summary);
            Assert.Contains("每月递减</td><td class=\"tdRight\">50.00元", summary);
            Assert.Contains("利息总额</td><td class=\"tdRight\">3,900.00元", summary);

            string[] table = rows(manager.BuildTableRows());
            Assert.Equal(12, table.Length);
            // Without a date column, each row has five cells.
            Assert.All(table, row => Assert.Equal(5, Regex.Matches(row, "<td>").Count));
            // Principal is 120,000 / 12 = 10,000 a month and interest is 120,000 × 0.005 = 600.
            // Each later month's interest falls by 10,000 × 0.005 = 50, so the total is 600 + 550
            // + … + 50 = 3,900.
            Assert.Equal("<tr><td>1</td><td>10,600.00</td><td>600.00</td><td>10,000.00</td><td>110,000.00</td></tr>", table[0]);
            Assert.Equal("<tr><td>12</td><td>10,050.00</td><td>50.00</td><td>10,000.00</td><td>0.00</td></tr>", table[11]);
        }

        [Fact]
        public void PrepaymentAtOnce()
        {
            ReportManager manager = report("y=0&l=100000&m=12&r=0.05&f=202701&t=202706");

            string summary = manager.BuildSummary();
            Assert.Contains("一次性还清</td><td class=\"tdLeft\">还款金额</td><td class=\"tdRight\">50,623.67元", summary);
            Assert.Contains("节省利息</td><td class=\"tdRight\">740.82元", summary);

            string[] table = rows(manager.BuildTableRows());
            // Six monthly rows plus one payoff row; month 6 spans two rows so the payoff row sits
            // beside it.
            Assert.Equal(7, table.Length);
            Assert.StartsWith("<tr><td rowspan=\"2\">6</td><td rowspan=\"2\">2027年06月</td>", table[5]);
            Assert.Contains("一次性还清</td><td>50,623.67</td><td>0</td>", table[6]);
        }

        [Fact]
        public void PrepaymentInPartWithNewTerm()
        {
            ReportManager manager = report("y=0&l=100000&m=12&r=0.05&f=202701&t=202706&p=20000&m2=6&r2=0.05");

            string summary = manager.BuildSummary();
            // The 50,623.67 left after month 6, minus the 20,000 part payment.
            Assert.Contains("新贷款金额</td><td class=\"tdRight\">30,623.67元", summary);
            Assert.Contains("新贷款期限</td><td class=\"tdRight\">6月", summary);
            Assert.Contains("新每月还款</td><td class=\"tdRight\">5,178.64元", summary);
            Assert.Contains("节省利息</td><td class=\"tdRight\">292.68元", summary);

            string[] table = rows(manager.BuildTableRows());
            // Six old months, the part-payment row and six new months.
            Assert.Equal(13, table.Length);
            Assert.Contains("部分还款<td>20,000.00</td><td>30,623.67</td>", table[6]);
            Assert.StartsWith("<tr><td>7</td><td>2027年07月</td><td>5,178.64</td>", table[7]);
            Assert.StartsWith("<tr><td>12</td><td>2027年12月</td>", table[12]);
            Assert.EndsWith("<td>0.00</td></tr>", table[12]);
        }

        [Fact]
        public void PrepaymentInPartWithNewMonthlyPayment()
        {
            ReportManager manager = report("y=1&l=120000&m=12&r=0.06&f=202701&t=202703&p=30000&mp=20000&r2=0.06");

            string summary = manager.BuildSummary();
            // After three payments, 90,000 is left. Less the 30,000 part payment, that is 60,000,
            // and over 4 months the first payment is 15,000 + 60,000 × 0.005 = 15,300.
            Assert.Contains("新贷款金额</td><td class=\"tdRight\">60,000.00元", summary);
            Assert.Contains("新贷款期限</td><td class=\"tdRight\">4月", summary);
            Assert.Contains("新首月还款</td><td class=\"tdRight\">15,300.00元", summary);
            Assert.Contains("新每月递减</td><td class=\"tdRight\">75.00元", summary);
            Assert.Contains("节省利息</td><td class=\"tdRight\">1,500.00元", summary);

            string[] table = rows(manager.BuildTableRows());
            Assert.Equal(8, table.Length);
            // The last month pays 15,000 principal plus 15,000 × 0.005 = 75 interest, which is
            // also the monthly decrease.
            Assert.Equal("<tr><td>7</td><td>2027年07月</td><td>15,075.00</td><td>75.00</td><td>15,000.00</td><td>0.00</td></tr>", table[7]);
        }
    }
}
