/*
 * Handles a click on a sortable GridView column. It stores the sort column and direction in the
 * grid's Attributes and rebinds the grid through the batch or project list code. It then adds an
 * arrow image to the sorted column's header.
 */
using System.Web.UI.WebControls;

namespace Talraria.Common
{
    /// <summary>
    /// 排序
    /// </summary>
    public static class SortControl
    {
        public static void SortGridView(GridView gridView, string sortColumn, string treeNodeId, GridType gridType)
        {
            string dirString = "ASC";
            // Clicking the same column again flips the direction, while a new column starts at
            // ASC. For example, with Name/ASC stored, a click on Name gives DESC and a click on
            // Code gives ASC.
            if (sortColumn == gridView.Attributes["SortExpression"])
            {
                dirString = gridView.Attributes["SortDirection"].ToString() == dirString ? "DESC" : "ASC";
            }

            gridView.Attributes["SortExpression"] = sortColumn;
            gridView.Attributes["SortDirection"] = dirString;

            if (gridType == GridType.Batch)
                ListBatchControl.intiBatchGrid(gridView, "ea955659-538e-4d89-8fc9-281e3c3bbcbb", treeNodeId);
            else if (gridType == GridType.Project)
                ListProjectControl.intiProjectGrid(gridView, "ea955659-538e-4d89-8fc9-281e3c3bbcbb", treeNodeId);

            // The image is added after rebinding because DataBind rebuilds the header row and
            // would drop controls added to it earlier.
            AddSortImage(gridView);
        }

        private static int GetSortColumnIndex(GridView gridview)
        {
            foreach (DataControlField field in gridview.Columns)
            {
                if (field.SortExpression == gridview.Attributes["SortExpression"])
                {
                    return gridview.Columns.IndexOf(field);
                }
            }
            // -1 means that no column's SortExpression matches the stored one.
            return -1;
        }

        /// <summary>
        /// 在列头加入升降序图片
        /// </summary>
        /// <param name="gridview"></param>
        private static void AddSortImage(GridView gridview)
        {
            Image Sortimage = new Image();
            if (gridview.Attributes["SortDirection"] == "ASC")
            {
                Sortimage.ImageUrl = "~/Image/up.png";
            }
            else
            {
                Sortimage.ImageUrl = "~/Image/down.png";
            }
            Sortimage.Style.Add("HorizontalAlign", "Center");
            int columnIndex = GetSortColumnIndex(gridview);
            gridview.HeaderRow.Cells[columnIndex].Controls.Add(Sortimage);
        }

    }
}
