/*
 * Lists one user's batches in a GridView by building a query over T_Batch, narrowing it by year
 * when one is given and ordering it by the grid's stored sort attributes, then binding the result.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Data;

namespace Talraria.Common
{
    public class ListBatchControl
    {
        public static void intiBatchGrid(GridView gridView, string user_id, string Byear)
        {
            // Single quotes are doubled so a value such as O'Brien stays inside the string
            // literal; a null user id becomes an empty string.
            string safeUserId = user_id == null ? "" : user_id.Replace("'", "''");
            string ssql = "select [Id],batch_code,format(found_time,'yyyy-mm-dd') as create_time,remark from T_Batch where user_id='" + safeUserId + "'";
            int year;
            // The year filter is added only when Byear parses as an integer, so an empty or
            // non-numeric value lists batches of every year.
            if (Byear != null && Byear.Length > 0 && int.TryParse(Byear, out year))
            {
                ssql = ssql + " and batch_year = " + year;
            }
            // Both sort attributes must be non-empty to be used; otherwise the newest batches by
            // found_time come first.
            if (gridView.Attributes["SortExpression"] != null && gridView.Attributes["SortDirection"] != null && gridView.Attributes["SortExpression"].Length > 0 && gridView.Attributes["SortDirection"].Length > 0)
            {
                ssql = ssql + string.Format(" order by {0} {1}", gridView.Attributes["SortExpression"], gridView.Attributes["SortDirection"]);
            }
            else
            {
                ssql = ssql + " order by found_time desc";
            }
            DataTable dt = DataManage.GetTablesql(ssql, ConnType.AccDatabase);
            gridView.DataSource = dt;
            gridView.DataBind();
        }
    }
}
