/*
 * Recreates two databases from the SQL scripts in the db folder and fills them with one user,
 * three batches, two projects and lookup rows. It then drives the Talraria.Common tree, grid and
 * form helpers against that data and prints what each one left in its controls. CreateDatabase and
 * InsertRows must run first, because every run deletes and rebuilds the files. Every later call
 * shares the UserId constant. The Web and Windows Forms controls exist only in memory, with no
 * request or window. The Print helpers walk them recursively to the console, and Render turns a
 * grid into its HTML text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Talraria.Common.Example
{
    /// <summary>
    /// 示例：建库、写入几行数据，再像页面一样调用 Talraria.Common 并打印结果。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Serves as the id of the only t_user row and as the owner column of every T_Batch row,
        /// and is passed to every tree and grid call, so all of them refer to the same inserted
        /// rows.
        /// </summary>
        private const string UserId = "ea955659-538e-4d89-8fc9-281e3c3bbcbb";

        public static void Main()
        {
            // Both files are rebuilt before InsertRows, whose inserts need the tables the scripts
            // create.
            CreateDatabase("AccDatabase", ConnType.AccDatabase);
            CreateDatabase("PAccDatabase", ConnType.PAccDatabase);
            InsertRows();

            Console.WriteLine("== 批次树（Web TreeView）");
            TreeView webTree = new TreeView();
            webTree.Nodes.Add(new TreeNode("我的批次", "root"));
            // The year node's value "2024" equals the last column of the first two T_Batch rows.
            // The 2025 row differs.
            WebTreeControl.intiTreeView(webTree, new TreeNode("2024", "2024"), UserId);
            PrintWebNodes(webTree.Nodes, "");

            Console.WriteLine("== 批次树（Windows Forms TreeView）");
            System.Windows.Forms.TreeView formsTree = new System.Windows.Forms.TreeView();
            formsTree.Nodes.Add("root", "我的批次");
            // The Forms node carries the year only in Name, not Text. "1-4" is the same unitid
            // given to the t_user row.
            WindowsTreeControl.intiTreeView(formsTree, new System.Windows.Forms.TreeNode { Name = "2024" }, UserId, "1-4");
            PrintFormsNodes(formsTree.Nodes, "", formsTree.SelectedNode);

            GridView batchGrid = new GridView { AutoGenerateColumns = false };
            foreach (string column in new[] { "Id", "batch_code", "create_time", "remark" })
            {
                // SortExpression equals the column name, so the "batch_code" passed to
                // SortGridView below names a bound column.
                batchGrid.Columns.Add(new BoundField { DataField = column, HeaderText = column, SortExpression = column });
            }
            Console.WriteLine("== 批次列表，按 batch_code 排序");
            SortControl.SortGridView(batchGrid, "batch_code", "", GridType.Batch);
            Console.WriteLine(Render(batchGrid));
            Console.WriteLine("== 批次列表，再按 batch_code 排序");
            // The arguments are identical to the first call, so any difference between the two
            // renders can come only from state kept between the calls.
            SortControl.SortGridView(batchGrid, "batch_code", "", GridType.Batch);
            Console.WriteLine(Render(batchGrid));

            Console.WriteLine("== 项目列表");
            GridView projectGrid = new GridView();
            ListProjectControl.intiProjectGrid(projectGrid, UserId, "");
            Console.WriteLine(Render(projectGrid));

            Console.WriteLine("== 项目表单");
            Page page = CreateProjectPage();
            ProjectItemControl.intiControl(page, "view");
            // "1" is the id of the first t_project row.
            ProjectItemControl.SetCtlValues(page, "1");
            PrintControls(page);
        }

        /// <summary>
        /// 删除旧库文件，执行 db 目录下的建表脚本
        /// </summary>
        private static void CreateDatabase(string name, ConnType contype)
        {
            // File.Delete does not throw when the file is absent, so the first run and later runs
            // both start from an empty file.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db"));
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", name + ".sql"));
            // The script is split naively on ';', so a semicolon inside a string literal would cut
            // a statement in two. The piece after the final ';' is passed along too.
            DataManage.ExecuteSqlTran(new ArrayList(script.Split(';')), contype);
        }

        private static void InsertRows()
        {
            // Rows for the AccDatabase store. The doubled quotes in the last column of project 1
            // make the stored text '01','02', a quoted comma-separated list. Project 2 stores
            // plain 02.
            string[] exchange =
            {
                "insert into t_user (id, unitid) values ('" + UserId + "', '1-4')",
                "insert into T_Batch values (1, '2024第一批', '2024-03-01 09:00:00', '春季申报', '" + UserId + "', 2024)",
                "insert into T_Batch values (2, '2024第二批', '2024-09-01 09:00:00', '秋季申报', '" + UserId + "', 2024)",
                "insert into T_Batch values (3, '2025第一批', '2025-03-01 09:00:00', '', '" + UserId + "', 2025)",
                "insert into t_project values (1, 1, '0001', 'g-1', 'Z01240001', '', '小麦示范田', '0', '续建', '1-4-101-11', '410102', '''01'',''02''')",
                "insert into t_project values (2, 1, '0002', 'g-2', 'Z01240002', '', '灌区改造', '1', '新建', '1-4', '1-4101', '02')"
            };
            // Rows for the PAccDatabase store. Each t_field row's fifth value (textBox, comboBox,
            // radioButtonPanle, text_Select) is the prefix of the control IDs that
            // CreateProjectPage builds for that field.
            string[] parameter =
            {
                "insert into t_field values ('Project_Name', '项目名称', '', 'String', 'textBox', 50, 1, 200, 1)",
                "insert into t_field values ('Is_Finish', '是否完成', '', 'String', 'comboBox', 0, 1, 80, 2)",
                "insert into t_field values ('Build_Nature', '建设性质', '', 'String', 'radioButtonPanle', 0, 1, -1, 3)",
                "insert into t_field values ('Fill_Unit', '填报单位', '', 'String', 'text_Select', 0, 1, 120, 4)",
                "insert into t_field values ('Place', '项目地点', '', 'String', 'text_Select', 0, 1, 120, 5)",
                "insert into t_field values ('Project_Sort', '项目类别', '', 'String', 'text_Select', 0, 1, 120, 6)",
                "insert into T_Parameter values ('Is_Finish', '0', '未完成', 1)",
                "insert into T_Parameter values ('Is_Finish', '1', '已完成', 2)",
                "insert into T_Parameter values ('Project_Sort', '01', '种植业', 1)",
                "insert into T_Parameter values ('Project_Sort', '02', '水利', 2)",
                "insert into T_Province values (41, '河南省')",
                "insert into T_City values (4101, '郑州市', 41)",
                "insert into T_District values (410102, '中原区', 4101)",
                "insert into T_sort2 values (4, '郑州市')",
                "insert into T_sort3 values (101, 102)",
                "insert into T_sort4 values (11, '中原区农业局', 12, 1)"
            };
            DataManage.ExecuteSqlTran(new ArrayList(exchange), ConnType.AccDatabase);
            DataManage.ExecuteSqlTran(new ArrayList(parameter), ConnType.PAccDatabase);
        }

        /// <summary>
        /// 页面上的项目表单控件，ID 与 ProjectItemControl 查找的一致
        /// </summary>
        private static Page CreateProjectPage()
        {
            Page page = new Page();
            // Each ID is the control prefix, an underscore and the field name. Changing either
            // part breaks the pairing with the t_field rows.
            page.Controls.Add(new TextBox { ID = "textBox_Project_Name" });
            page.Controls.Add(new DropDownList { ID = "comboBox_Is_Finish" });
            page.Controls.Add(new TextBox { ID = "textBox_Is_Finish" });
            Panel radios = new Panel { ID = "radioButtonPanle_Build_Nature" };
            // The radio Text values match the Build_Nature strings stored in t_project: project 1
            // holds 续建, which is the Text of the _1 button.
            radios.Controls.Add(new RadioButton { ID = "radioButton_Build_Nature_0", Text = "新建" });
            radios.Controls.Add(new RadioButton { ID = "radioButton_Build_Nature_1", Text = "续建" });
            page.Controls.Add(radios);
            foreach (string fname in new[] { "Fill_Unit", "Place", "Project_Sort" })
            {
                // Each text_Select field gets three controls: a button, a display text box and a
                // text box with a _Key suffix.
                page.Controls.Add(new Button { ID = "button_" + fname });
                page.Controls.Add(new TextBox { ID = "textBox_" + fname });
                page.Controls.Add(new TextBox { ID = "textBox_" + fname + "_Key" });
            }
            return page;
        }

        private static void PrintControls(Control parent)
        {
            foreach (Control ctl in parent.Controls)
            {
                // Only text boxes, drop-down lists and radio buttons have a value shown. A Panel
                // prints an empty value and its children follow on the next lines.
                string value = ctl is TextBox ? ((TextBox)ctl).Text
                    : ctl is DropDownList ? ((DropDownList)ctl).SelectedValue + " (" + ((DropDownList)ctl).Items.Count + " 项)"
                    : ctl is RadioButton ? ((RadioButton)ctl).Text + (((RadioButton)ctl).Checked ? " 选中" : "")
                    : "";
                // The cast requires every control under parent to be a WebControl. Anything else
                // throws InvalidCastException. The page built here holds only WebControls.
                Console.WriteLine("{0} = {1}{2}", ctl.ID, value, ((WebControl)ctl).Enabled ? "" : " [禁用]");
                // Recursion reaches the radio buttons inside the Panel. Their IDs print without
                // extra indent.
                PrintControls(ctl);
            }
        }

        private static void PrintWebNodes(TreeNodeCollection nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                Console.WriteLine("{0}{1} ({2}){3}", indent, node.Text, node.Value, node.Selected ? " 选中" : "");
                // Each level adds two spaces of indent. A leaf's empty ChildNodes ends the
                // recursion.
                PrintWebNodes(node.ChildNodes, indent + "  ");
            }
        }

        private static void PrintFormsNodes(System.Windows.Forms.TreeNodeCollection nodes, string indent, System.Windows.Forms.TreeNode selected)
        {
            foreach (System.Windows.Forms.TreeNode node in nodes)
            {
                // The selection is found by reference comparison with the tree's SelectedNode,
                // which is passed down unchanged through every level.
                Console.WriteLine("{0}{1} ({2}){3}", indent, node.Text, node.Name, node == selected ? " 选中" : "");
                PrintFormsNodes(node.Nodes, indent + "  ", selected);
            }
        }

        private static string Render(Control control)
        {
            StringWriter writer = new StringWriter();
            // Writes the control's HTML into the StringWriter, which is then returned as one
            // string.
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }
    }
}
