/*
 * Reads loan parameters from an HTTP request's query string and turns them into HTML table rows: a
 * summary of key figures and a month-by-month repayment table. The constructors parse everything
 * once in init, and the build methods then read those fields. Without a valid prepayment month
 * both outputs describe the plain loan through BenXiManager for type 0 or BenJinManager otherwise.
 * With one, the summary comes from TiQianManager and the table shows the original schedule up to
 * that month and then a prepayment row. A partial prepayment then adds the new loan's schedule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using SolteZa.BLL;
using SolteZa.Model;

namespace SolteZa.BLL
{
    public class ReportManager
    {
        HttpRequest _request;
        /// <summary>
        /// A value of 0 selects the constant-payment calculation and any other value the
        /// equal-principal one, both here and in every dispatch helper.
        /// </summary>
        int _loanType;
        double _loan;
        int _months;
        /// <summary>
        /// This is an annual rate as a fraction; the summaries multiply it by 100 for display.
        /// </summary>
        double _rate;
        /// <summary>
        /// Raw month strings in yyyyMM or yyyyM form: _first is the first payment month and _tiqian
        /// the prepayment month. init empties _tiqian when it does not parse, which turns off
        /// prepayment mode.
        /// </summary>
        string _first;
        string _tiqian;
        double _once;
        /// <summary>
        /// A partial prepayment amount above 0 selects the partial branch; otherwise the loan is
        /// treated as repaid in full.
        /// </summary>
        double _part;
        /// <summary>
        /// A target monthly payment for the new loan; when it is above 0, the new term is derived
        /// from it and replaces _months2.
        /// </summary>
        double _monthPayment;
        int _months2;
        double _rate2;
        /// <summary>
        /// False switches every row to the five-column templates, which have no date column.
        /// </summary>
        bool _contianDate = true;
        /// <summary>
        /// The first payment month; it defaults to one month from now unless the request supplies
        /// one.
        /// </summary>
        DateTime _dateTime = DateTime.Now.AddMonths(1);
        DateTime _tiqianMonth;

        string _RowCommon = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>";
        /// <summary>
        /// The first two cells span two rows so the prepayment row appended after it sits beside
        /// them. That is why that row fills only four columns in the six-column layout.
        /// </summary>
        string _RowTiQian = "<tr><td rowspan=\"2\">{0}</td><td rowspan=\"2\">{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>";
        
        string _partRow = "<tr style=\"color:red\"></td><td colspan=\"2\">部分还款<td>{0}</td><td>{1}</td></tr>";
        string _onceRow = "<tr style=\"color:red\"></td><td colspan=\"2\">一次性还清</td><td>{0}</td><td>{1}</td></tr>";

        string _RowCommon_5 = "<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>";
        string _RowTiQian_5 = "<tr><td rowspan=\"2\">{0}</td><td rowspan=\"2\">{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>";
        
        /// <summary>
        /// In the five-column variants, one label cell and two values fill the three columns left
        /// beside the spanned cells.
        /// </summary>
        string _partRow_5 = "<tr style=\"color:red\"></td><td>部分还款<td>{0}</td><td>{1}</td></tr>";
        string _onceRow_5 = "<tr style=\"color:red\"></td><td>一次性还清</td><td>{0}</td><td>{1}</td></tr>";

        /// <summary>
        /// Uses the six-column layout with the date column.
        /// </summary>
        public ReportManager(HttpRequest request)
        {
            _request = request;
            init();
        }

        public ReportManager(HttpRequest request, bool contianDate)
        {
            _contianDate = contianDate;
            _request = request;
            init();
        }

        /// <summary>
        /// Query keys map to fields: y type, l loan, m months, r rate, f first month, t prepayment
        /// month, o once, p part, mp payment, m2 and r2 new term and rate. Missing or unparseable
        /// numbers become 0.
        /// </summary>
        private void init()
        {
            _loanType = getIntFromRequest("y");
            _loan = getDoubleFromRequest("l");
            _months = getIntFromRequest("m");
            _rate = getDoubleFromRequest("r");
            _first = getStringFromRequest("f");
            _tiqian = getStringFromRequest("t");
            _once = getIntFromRequest("o");
            _part = getDoubleFromRequest("p");
            _monthPayment = getDoubleFromRequest("mp");
            _months2 = getIntFromRequest("m2");
            _rate2 = getDoubleFromRequest("r2");

            DateTime month;
            if (parseMonth(_first, out month))
            {
                _dateTime = month;
            }

            // The out target is the field itself, so a failed parse leaves it at its default.
            // Clearing _tiqian then makes every later check treat the request as having no
            // prepayment.
            if (!parseMonth(_tiqian, out _tiqianMonth))
            {
                _tiqian = "";
            }
        }

        private static bool parseMonth(string yyyyMM, out DateTime month)
        {
            // Accepts both month forms under the invariant culture; null or empty input simply
            // fails.
            return DateTime.TryParseExact(yyyyMM, new[] { "yyyyMM", "yyyyM" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out month);
        }

        public string BuildSummary()
        {
            string ret = "";
            // In prepayment mode the summary shows the original loan, the prepayment and, for a
            // partial one, the new loan.
            if (!String.IsNullOrEmpty(_tiqian))
            {
                // The index counts the prepayment month's regular payment as made, and
                // TiQianManager uses it as the number of payments already paid.
                int monthIndex = getMonthsIndex();
                TiQianInfo tiQianInfo = TiQianManager.Calc(_loanType, _loan, _months, _rate, monthIndex, _part, _once, _monthPayment, _months2, _rate2);
                if (_loanType == 0)
                {
                    ret = "<tr><td class=\"tdLeft\">贷款金额</td><td class=\"tdRight\">{0}元</td><td class=\"tdLeft\">贷款期限</td><td class=\"tdRight\">{1}月</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">贷款利率</td><td class=\"tdRight\">{2}%</td><td class=\"tdLeft\">还款方式</td><td class=\"tdRight\">等额本息</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">每月还款</td><td class=\"tdRight\">{3}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                    // The first block is formatted before more rows are appended, so their
                    // placeholders restart at {0}. The already formatted numbers contain no
                    // braces, so the second Format leaves them intact.
                    ret = string.Format(ret, tiQianInfo.Loan.ToString("N"), tiQianInfo.Months, tiQianInfo.Rate * 100, tiQianInfo.MonthPayment.ToString("N"));

                    // If the part exceeds the remaining principal, TiQianManager returns early, so
                    // the new-loan figures shown here other than the rate stay at their defaults.
                    if (_part > 0)
                    {
                        ret += "<tr><td class=\"tdLeft\">提前还款</td><td class=\"tdRight\">部分还款</td><td class=\"tdLeft\">还款金额</td><td class=\"tdRight\">{0}元</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新贷款金额</td><td class=\"tdRight\">{1}元</td><td class=\"tdLeft\">新贷款期限</td><td class=\"tdRight\">{2}月</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新贷款利率</td><td class=\"tdRight\">{3}%</td><td class=\"tdLeft\">新还款方式</td><td class=\"tdRight\">等额本息</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新每月还款</td><td class=\"tdRight\">{4}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                        ret += "<tr><td class=\"tdLeft\">节省利息</td><td class=\"tdRight\">{5}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                        ret = string.Format(ret, tiQianInfo.Part.ToString("N"), tiQianInfo.Loan2.ToString("N"), tiQianInfo.Months2, tiQianInfo.Rate2 * 100, tiQianInfo.MonthPayment2.ToString("N"), tiQianInfo.InterestSaved.ToString("N"));
                    }
                    else
                    {
                        ret += "<tr><td class=\"tdLeft\">提前还款</td><td class=\"tdRight\">一次性还清</td><td class=\"tdLeft\">还款金额</td><td class=\"tdRight\">{0}元</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">节省利息</td><td class=\"tdRight\">{1}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                        // A full repayment pays off the principal left after the index month's
                        // regular payment.
                        ret = string.Format(ret, tiQianInfo.LeftCapital.ToString("N"), tiQianInfo.InterestSaved.ToString("N"));
                    }
                }
                else
                {
                    ret = "<tr><td class=\"tdLeft\">贷款金额</td><td class=\"tdRight\">{0}元</td><td class=\"tdLeft\">贷款期限</td><td class=\"tdRight\">{1}月</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">贷款利率</td><td class=\"tdRight\">{2}%</td><td class=\"tdLeft\">还款方式</td><td class=\"tdRight\">等额本金</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">首月还款</td><td class=\"tdRight\">{3}元</td><td class=\"tdLeft\">每月递减</td><td class=\"tdRight\">{4}元</td></tr>";
                    // For equal-principal loans MonthPayment holds the first month's payment and
                    // Decline the fixed monthly drop.
                    ret = string.Format(ret, tiQianInfo.Loan.ToString("N"), tiQianInfo.Months, tiQianInfo.Rate * 100, tiQianInfo.MonthPayment.ToString("N"), tiQianInfo.Decline.ToString("N"));

                    if (_part > 0)
                    {
                        ret += "<tr><td class=\"tdLeft\">提前还款</td><td class=\"tdRight\">部分还款</td><td class=\"tdLeft\">还款金额</td><td class=\"tdRight\">{0}元</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新贷款金额</td><td class=\"tdRight\">{1}元</td><td class=\"tdLeft\">新贷款期限</td><td class=\"tdRight\">{2}月</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新贷款利率</td><td class=\"tdRight\">{3}%</td><td class=\"tdLeft\">新还款方式</td><td class=\"tdRight\">等额本金</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">新首月还款</td><td class=\"tdRight\">{4}元</td><td class=\"tdLeft\">新每月递减</td><td class=\"tdRight\">{5}元</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">节省利息</td><td class=\"tdRight\">{6}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                        ret = string.Format(ret, tiQianInfo.Part.ToString("N"), tiQianInfo.Loan2.ToString("N"), tiQianInfo.Months2, tiQianInfo.Rate2 * 100, tiQianInfo.MonthPayment2.ToString("N"), tiQianInfo.Decline2.ToString("N"), tiQianInfo.InterestSaved.ToString("N"));
                    }
                    else
                    {
                        ret += "<tr><td class=\"tdLeft\">提前还款</td><td class=\"tdRight\">一次性还清</td><td class=\"tdLeft\">还款金额</td><td class=\"tdRight\">{0}元</td></tr>";
                        ret += "<tr><td class=\"tdLeft\">节省利息</td><td class=\"tdRight\">{1}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                        ret = string.Format(ret, tiQianInfo.LeftCapital.ToString("N"), tiQianInfo.InterestSaved.ToString("N"));
                    }
                }
            }
            else
            {
                if (_loanType == 0)
                {
                    // In plain mode the totals come straight from the manager for the chosen type.
                    LoanInfo loanInfo = BenXiManager.Calc(_loan, _months, _rate);
                    ret =  "<tr><td class=\"tdLeft\">贷款金额</td><td class=\"tdRight\">{0}元</td><td class=\"tdLeft\">贷款期限</td><td class=\"tdRight\">{1}月</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">贷款利率</td><td class=\"tdRight\">{2}%</td><td class=\"tdLeft\">还款方式</td><td class=\"tdRight\">等额本息</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">每月还款</td><td class=\"tdRight\">{3}元</td><td class=\"tdLeft\"></td><td class=\"tdRight\"></td></tr>";
                    ret += "<tr><td class=\"tdLeft\">利息总额</td><td class=\"tdRight\">{4}元</td><td class=\"tdLeft\">还款总额</td><td class=\"tdRight\">{5}元</td></tr>";

                    ret = string.Format(ret, loanInfo.Loan.ToString("N"), loanInfo.Months, loanInfo.Rate * 100, loanInfo.FirstMonth.ToString("N"), loanInfo.Interest.ToString("N"), loanInfo.Total.ToString("N"));
                }
                else
                {
                    LoanInfo loanInfo = BenJinManager.Calc(_loan, _months, _rate);
                    ret = "<tr><td class=\"tdLeft\">贷款金额</td><td class=\"tdRight\">{0}元</td><td class=\"tdLeft\">贷款期限</td><td class=\"tdRight\">{1}月</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">贷款利率</td><td class=\"tdRight\">{2}%</td><td class=\"tdLeft\">还款方式</td><td class=\"tdRight\">等额本金</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">首月还款</td><td class=\"tdRight\">{3}元</td><td class=\"tdLeft\">每月递减</td><td class=\"tdRight\">{4}元</td></tr>";
                    ret += "<tr><td class=\"tdLeft\">利息总额</td><td class=\"tdRight\">{5}元</td><td class=\"tdLeft\">还款总额</td><td class=\"tdRight\">{6}元</td></tr>";

                    ret = string.Format(ret, loanInfo.Loan.ToString("N"), loanInfo.Months, loanInfo.Rate * 100, loanInfo.FirstMonth.ToString("N"), loanInfo.Decline.ToString("N"), loanInfo.Interest.ToString("N"), loanInfo.Total.ToString("N"));
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same mode switch as BuildSummary: a non-empty _tiqian means it parsed in init.
        /// </summary>
        public string BuildTableRows()
        {
            if (!String.IsNullOrEmpty(_tiqian))
            {
                return buildTiQian();
            }
            else
            {
                return createTable();
            }
        }

        private string createTopTable(int loanType, double loan, int months, double rate)
        {
            LoanInfo loanInfo = null;
            if (loanType == 0)
            {
                loanInfo = BenXiManager.Calc(loan, months, rate);
            }
            else
            {
                loanInfo = BenJinManager.Calc(loan, months, rate);
            }

            return "";
        }

        /// <summary>
        /// Each manager's GetLeftCaptical returns the principal still owed after monthIndex
        /// payments.
        /// </summary>
        private double calcLeftCaptical(double loan, int months, double rate, int monthIndex)
        {
            double ret = 0;
            if (_loanType == 0)
            {
                ret = BenXiManager.GetLeftCaptical(loan, months, rate, monthIndex);
            }
            else
            {
                ret = BenJinManager.GetLeftCaptical(loan, months, rate, monthIndex);
            }

            return ret;
        }

        /// <summary>
        /// monthRate must already be monthly, since both managers' CalcMonths use it without
        /// dividing by 12.
        /// </summary>
        private int calcMonths(double monthPayment, double loan, double monthRate)
        {
            int ret = 0;
            if (_loanType == 0)
            {
                ret = BenXiManager.CalcMonths(monthPayment, loan, monthRate);
            }
            else
            {
                ret = BenJinManager.CalcMonths(monthPayment, loan, monthRate);
            }

            return ret;
        }

        private List<LoanMonthInfo> getLoanMonthInfos()
        {
            List<LoanMonthInfo> ret = null;
            if (_loanType == 0)
            {
                ret = BenXiManager.GetLoanMonthInfos(_loan, _months, _rate);
            }
            else
            {
                ret = BenJinManager.GetLoanMonthInfos(_loan, _months, _rate);
            }

            return ret;
        }

        /// <summary>
        /// Same dispatch as the overload above, but for any loan; the schedule after a partial
        /// prepayment uses it.
        /// </summary>
        private List<LoanMonthInfo> getLoanMonthInfos(double loan, int months, double rate)
        {
            List<LoanMonthInfo> ret = null;
            if (_loanType == 0)
            {
                ret = BenXiManager.GetLoanMonthInfos(loan, months, rate);
            }
            else
            {
                ret = BenJinManager.GetLoanMonthInfos(loan, months, rate);
            }

            return ret;
        }

        private string getStrRowFromLoanMonthInfo(LoanMonthInfo loanMonthInfo)
        {
            if (_contianDate)
            {
                // Index 1 maps to _dateTime itself, so each row is dated its number minus one
                // months after the first payment month.
                return string.Format(_RowCommon, 
                    loanMonthInfo.Index,
                    _dateTime.AddMonths(loanMonthInfo.Index - 1).ToString("yyyy年MM月"),
                    loanMonthInfo.Total.ToString("N"),
                    loanMonthInfo.Interest.ToString("N"),
                    loanMonthInfo.Captial.ToString("N"),
                    loanMonthInfo.LeftCaptial.ToString("N")
                    );
            }
            else
            {
                return string.Format(_RowCommon_5,
                    loanMonthInfo.Index,
                    loanMonthInfo.Total.ToString("N"),
                    loanMonthInfo.Interest.ToString("N"),
                    loanMonthInfo.Captial.ToString("N"),
                    loanMonthInfo.LeftCaptial.ToString("N")
                    );
            }
        }

        private string getStrTiQianRowFromLoanMonthInfo(LoanMonthInfo loanMonthInfo)
        {
            if (_contianDate)
            {
                return string.Format(_RowTiQian,
                    loanMonthInfo.Index,
                    _dateTime.AddMonths(loanMonthInfo.Index - 1).ToString("yyyy年MM月"),
                    loanMonthInfo.Total.ToString("N"),
                    loanMonthInfo.Interest.ToString("N"),
                    loanMonthInfo.Captial.ToString("N"),
                    loanMonthInfo.LeftCaptial.ToString("N")
                    );
            }
            else
            {
                return string.Format(_RowTiQian_5,
                    loanMonthInfo.Index,
                    loanMonthInfo.Total.ToString("N"),
                    loanMonthInfo.Interest.ToString("N"),
                    loanMonthInfo.Captial.ToString("N"),
                    loanMonthInfo.LeftCaptial.ToString("N")
                    );
            }
        }

        /// <summary>
        /// Plain mode emits the whole original schedule with no prepayment row.
        /// </summary>
        private string createTable()
        {
            StringBuilder ret = new StringBuilder();
            List<LoanMonthInfo> loanMonthInfos = getLoanMonthInfos();
            foreach (LoanMonthInfo loanMonthInfo in loanMonthInfos)
            {
                ret.Append(getStrRowFromLoanMonthInfo(loanMonthInfo));
            }

            return ret.ToString();
        }

        /// <summary>
        /// Emits rows 1 to topNum of the original schedule, using the row-spanning template for row
        /// topNum so the prepayment row fits beside it. topNum of 0 or less emits nothing, and a
        /// topNum past the end emits every row without the spanning one.
        /// </summary>
        private string createTable(int topNum)
        {
            StringBuilder ret = new StringBuilder();
            List<LoanMonthInfo> loanMonthInfos = getLoanMonthInfos();
            int index = 1;
            foreach (LoanMonthInfo loanMonthInfo in loanMonthInfos)
            {
                if (index > topNum)
                {
                    break;
                }

                if (index == topNum)
                {
                    ret.Append(getStrTiQianRowFromLoanMonthInfo(loanMonthInfo));
                }
                else
                {
                    ret.Append(getStrRowFromLoanMonthInfo(loanMonthInfo));
                }

                index++;
            }

            return ret.ToString();
        }

        /// <summary>
        /// Renumbers the new loan's rows from startIndex, so the number column and the derived
        /// dates continue after the prepayment month. For example, a prepayment at month 13 starts
        /// them at 14.
        /// </summary>
        private string createTableAfterTiQian(double loan, int months, double rate, int startIndex)
        {
            StringBuilder ret = new StringBuilder();
            List<LoanMonthInfo> loanMonthInfos = getLoanMonthInfos(loan, months, rate);
            foreach (LoanMonthInfo loanMonthInfo in loanMonthInfos)
            {
                loanMonthInfo.Index = startIndex;
                ret.Append(getStrRowFromLoanMonthInfo(loanMonthInfo));
                startIndex++;
            }

            return ret.ToString();
        }

        private string buildTiQian()
        {
            StringBuilder ret = new StringBuilder();
            // The rows before the prepayment include that month's regular payment, and the balance
            // is taken after it.
            int index = getMonthsIndex();
            ret.Append(createTable(index));
            double leftCaptical = calcLeftCaptical(_loan, _months, _rate, index);
            if (_part > 0)
            {
                // 部分还款
                leftCaptical -= _part;
                // The prepayment row shows the amount paid and the principal left, and that
                // remainder becomes the new loan.
                if (_contianDate)
                {
                    ret.Append(string.Format(_partRow, _part.ToString("N"), leftCaptical.ToString("N")));
                }
                else
                {
                    ret.Append(string.Format(_partRow_5, _part.ToString("N"), leftCaptical.ToString("N")));
                }

                double newLoan = leftCaptical;

                if (_monthPayment > 0)
                {
                    // Converts the new annual rate to monthly because calcMonths expects it. It
                    // also overwrites the _months2 field, so that field holds the derived term
                    // afterwards.
                    _months2 = calcMonths(_monthPayment, newLoan, _rate2 / 12);
                }
                ret.Append(createTableAfterTiQian(newLoan, _months2, _rate2, index + 1));
            }
            else
            {
                // 一次性还清
                if (_contianDate)
                {
                    // The full-repayment row reports the remaining principal and a literal 0 as
                    // the balance after it.
                    ret.Append(string.Format(_onceRow, leftCaptical.ToString("N"), 0));
                }
                else
                {
                    ret.Append(string.Format(_onceRow_5, leftCaptical.ToString("N"), 0));
                }
            }

            return ret.ToString();
        }

        private int getMonthsIndex()
        {
            int firstY = _dateTime.Year;
            int tiqianY = _tiqianMonth.Year;
            int firstM = _dateTime.Month;
            int tiqianM = _tiqianMonth.Month;
            // Counts months from the first payment month to the prepayment month, both included,
            // ignoring days. The same month gives 1 and the same month a year later gives 13; an
            // earlier prepayment month gives 0 or less.
            return (tiqianY - firstY) * 12 + (tiqianM - firstM) + 1;
        }

        private double getDoubleFromRequest(string name)
        {
            double ret = 0;
            string strV = _request.QueryString[name];
            if (String.IsNullOrEmpty(strV)) { return 0; }
            // Absent or unparseable values become 0. double.TryParse uses the current culture, so
            // the decimal separator follows the server's settings.
            if (!double.TryParse(strV, out ret)) { return 0; }
            
            return ret;
        }

        private int getIntFromRequest(string name)
        {
            int ret = 0;
            string strV = _request.QueryString[name];
            if (String.IsNullOrEmpty(strV)) { return 0; }
            // Follows the same rules, so a value with a decimal point also reads as 0.
            if (!int.TryParse(strV, out ret)) { return 0; }

            return ret;
        }

        private string getStringFromRequest(string name)
        {
            string ret = _request.QueryString[name];
            // Missing keys give an empty string, which callers test with IsNullOrEmpty; other
            // values are trimmed.
            if (String.IsNullOrEmpty(ret)) { return ""; }
            return ret.Trim();
        }
    }
}
