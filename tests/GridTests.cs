/*
 * Covers the web grids: the batch list for a user and year, the project list with codes turned
 * into names, and header-click sorting through SortControl. Rows reduces each grid row to its cell
 * texts joined by '|', so whole rows compare as strings. Sorting state lives in the grid's
 * SortExpression and SortDirection attributes, which is why repeated calls on the same grid toggle
 * the direction.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// 批次列表、项目列表与列表排序。
    /// </summary>
    [Collection("Database")]
    public class GridTests
    {
        private const string UserId = DatabaseFixture.UserId;

        private static string[] Rows(GridView grid)
        {
            return grid.Rows.Cast<GridViewRow>().Select(r => string.Join("|", r.Cells.Cast<TableCell>().Select(c => c.Text))).ToArray();
        }

        /// <summary>
        /// Only these four bound columns exist, each sortable by its own field name, so header cell
        /// indexes follow this order.
        /// </summary>
        private static GridView BatchGrid()
        {
            GridView grid = new GridView { AutoGenerateColumns = false };
            foreach (string column in new[] { "Id", "batch_code", "create_time", "remark" })
            {
                grid.Columns.Add(new BoundField { DataField = column, SortExpression = column });
            }
            return grid;
        }

        [Fact]
        public void BatchGridShowsTheYearsBatchesNewestFirst()
        {
            GridView grid = new GridView();

            ListBatchControl.intiBatchGrid(grid, UserId, "2024");

            // Only the user's batches of that year appear, newest first, and create_time shows
            // just its date part.
            Assert.Equal(new[] { "2|B2024-2|2024-09-15|autumn", "1|B2024-1|2024-03-01|spring" }, Rows(grid));
        }

        [Fact]
        public void BatchGridIgnoresAYearThatIsNotANumber()
        {
            GridView grid = new GridView();

            // The year text is not a number, so it is not applied, and all three of the user's
            // batches appear newest first.
            ListBatchControl.intiBatchGrid(grid, UserId, "2024 or 1=1");

            Assert.Equal(new[] { "3", "2", "1" }, Rows(grid).Select(r => r.Split('|')[0]));
        }

        [Fact]
        public void ProjectGridShowsNamesInPlaceOfCodes()
        {
            GridView grid = new GridView();

            ListProjectControl.intiProjectGrid(grid, UserId, "1");

            Assert.Equal(new[] { "Project_Name", "Is_Finish", "Fill_Unit", "Place", "Project_Sort", "batch_code", "user_id" },
                grid.HeaderRow.Cells.Cast<TableCell>().Select(c => c.Text));
            // Is_Finish 0 becomes its T_Parameter name and Fill_Unit's key becomes its T_sort4
            // name. Place's district id becomes a province-city-district chain, and each code in
            // Project_Sort's list becomes a name followed by '/'.
            Assert.Equal(new[] { "Alpha|未完成|中原区农业局|河南省-郑州市-中原区|种植业/水利/|B2024-1|" + UserId }, Rows(grid));

            ListProjectControl.intiProjectGrid(grid, UserId, "");

            // An empty batch id lists all of the user's projects, which here are projects 1 and 2.
            Assert.Equal(2, grid.Rows.Count);
        }

        [Fact]
        public void ProjectGridKeepsAComboBoxValueThatHasNoName()
        {
            DataManage.ExcuteNoQuerySql("insert into T_Batch values (5, 'C2025-1', '2025-05-01 09:00:00', '', 'u-blank', 2025)", ConnType.AccDatabase);
            DataManage.ExcuteNoQuerySql("insert into t_project values (4, 5, '0001', 'g-4', '', '', 'Delta', '', '新建', '', '', '')", ConnType.AccDatabase);
            GridView grid = new GridView();

            // u-blank owns only batch 5, so Delta is the single row.
            ListProjectControl.intiProjectGrid(grid, "u-blank", "");

            // The empty Is_Finish value has no name to map to, and an empty cell renders as
            // &nbsp;.
            Assert.Equal(new[] { "Delta", "&nbsp;" }, Rows(grid)[0].Split('|').Take(2));
        }

        [Fact]
        public void ProjectGridSortsOnlyByItsColumnsAndByAscOrDesc()
        {
            GridView grid = new GridView();
            // The project list reads its sort from these grid attributes.
            grid.Attributes["SortExpression"] = "Project_Name";
            grid.Attributes["SortDirection"] = "DESC";
            ListProjectControl.intiProjectGrid(grid, UserId, "");
            Assert.Equal(new[] { "Beta", "Alpha" }, Rows(grid).Select(r => r.Split('|')[0]));

            // 不是列表列或方向不是 ASC/DESC 时忽略（否则 SQL 出错，DataManage 抛出异常）
            grid.Attributes["SortExpression"] = "remark";
            grid.Attributes["SortDirection"] = "ASC";
            ListProjectControl.intiProjectGrid(grid, UserId, "");
            Assert.Equal(2, grid.Rows.Count);

            grid.Attributes["SortExpression"] = "Project_Name";
            grid.Attributes["SortDirection"] = "DOWN";
            ListProjectControl.intiProjectGrid(grid, UserId, "");
            Assert.Equal(2, grid.Rows.Count);
        }

        [Fact]
        public void SortGridViewSortsAscendingAndMarksTheHeader()
        {
            GridView grid = BatchGrid();

            // The first sort on a column is ascending and puts an up arrow image into that
            // column's header cell.
            SortControl.SortGridView(grid, "batch_code", "", GridType.Batch);

            Assert.Equal(new[] { "B2024-1", "B2024-2", "B2025-1" }, Rows(grid).Select(r => r.Split('|')[1]));
            Assert.Equal("~/Image/up.png", ((Image)grid.HeaderRow.Cells[1].Controls[0]).ImageUrl);
        }

        [Fact]
        public void SortGridViewTurnsToDescOnTheSameColumnAndBackToAscOnAnother()
        {
            GridView grid = BatchGrid();
            SortControl.SortGridView(grid, "batch_code", "", GridType.Batch);

            // A second call on the same column flips the order to DESC and swaps the arrow.
            SortControl.SortGridView(grid, "batch_code", "", GridType.Batch);
            Assert.Equal("DESC", grid.Attributes["SortDirection"]);
            Assert.Equal(new[] { "B2025-1", "B2024-2", "B2024-1" }, Rows(grid).Select(r => r.Split('|')[1]));
            Assert.Equal("~/Image/down.png", ((Image)grid.HeaderRow.Cells[1].Controls[0]).ImageUrl);

            // A different column starts over at ASC.
            SortControl.SortGridView(grid, "remark", "", GridType.Batch);
            Assert.Equal("ASC", grid.Attributes["SortDirection"]);
            Assert.Equal(new[] { "autumn", "spring", "winter" }, Rows(grid).Select(r => r.Split('|')[3]));
            Assert.Equal("~/Image/up.png", ((Image)grid.HeaderRow.Cells[3].Controls[0]).ImageUrl);
        }

        [Fact]
        public void SortGridViewSortsAProjectGrid()
        {
            GridView grid = new GridView { AutoGenerateColumns = false };
            grid.Columns.Add(new BoundField { DataField = "Project_Name", SortExpression = "Project_Name" });

            // GridType.Project makes the grid load projects; two calls on one column leave it
            // descending.
            SortControl.SortGridView(grid, "Project_Name", "", GridType.Project);
            SortControl.SortGridView(grid, "Project_Name", "", GridType.Project);

            Assert.Equal(new[] { "Beta", "Alpha" }, Rows(grid));
        }
    }
}
