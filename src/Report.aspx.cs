/*
 * On load, passes the request to a ReportManager and keeps the summary and table-row HTML it
 * builds in protected properties for the page.
 */
using System;
using System.Web.UI;
using SolteZa.BLL;

namespace SolteZa
{
    public partial class Report : Page
    {
        protected bool ContainDate { get; private set; }

        protected string Summary { get; private set; }

        protected string TableRows { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty f value adds a date column to each table row.
            ContainDate = !String.IsNullOrEmpty(Request.QueryString["f"]);
            ReportManager reportManager = new ReportManager(Request, ContainDate);
            Summary = reportManager.BuildSummary();
            TableRows = reportManager.BuildTableRows();
        }
    }
}
