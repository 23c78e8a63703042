/*
 * Rebuilds a Windows Forms batch tree under the view's first root node. The user's T_Batch rows
 * come newest Found_Time first and are grouped under year nodes, created in the order they are
 * first met. Each batch node is named by its id and shows its batch_code. For units "1-4" and
 * "1-7" every batch also gets four fixed library children, and the node passed in is used only by
 * name to select and expand a matching year node afterwards.
 */
using System.Data;

namespace Talraria.Common
{
    public static class WindowsTreeControl
    {
        public static void intiTreeView(System.Windows.Forms.TreeView tree_view, System.Windows.Forms.TreeNode snode, string user_id, string unitid)
        {
            // The view must already hold a root node; only that node's children are cleared and
            // rebuilt.
            tree_view.Nodes[0].Nodes.Clear();
            System.Windows.Forms.TreeNode t1 = tree_view.Nodes[0];
            string strSql2 = "select * from T_Batch where user_id=? order by Found_Time desc";
            // user_id fills the single ? placeholder, so newer batches are met first and their
            // year nodes come first.
            DataTable dt = DataManage.GetTablesql(strSql2, ConnType.AccDatabase, user_id);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string batch_year = dt.Rows[i]["batch_year"].ToString();
                string id = dt.Rows[i]["id"].ToString();
                string batch_code = dt.Rows[i]["batch_code"].ToString();//批次名称
                // Only direct children of the root are searched, so this matches year nodes, whose
                // Name and Text are both the year.
                System.Windows.Forms.TreeNode[] pNodes = t1.Nodes.Find(batch_year, false);
                if (pNodes.Length > 0)
                {
                    pNodes[0].Nodes.Add(id, batch_code);
                    System.Windows.Forms.TreeNode[] nodes = pNodes[0].Nodes.Find(id, false);
                    // The library keys 0, 2, 1, 3 are not in display order; the children show in
                    // the order they are inserted.
                    if (unitid == "1-4" || unitid == "1-7")
                    {
                        nodes[0].Nodes.Add("0", "备审库");
                        nodes[0].Nodes.Add("2", "项目计划库");
                        nodes[0].Nodes.Add("1", "批复库");
                        nodes[0].Nodes.Add("3", "资金计划库");
                    }
                }
                else
                {
                    // The new year node is appended last, so Count - 1 indexes it on the next two
                    // lines.
                    t1.Nodes.Add(batch_year, batch_year);
                    t1.Nodes[t1.Nodes.Count - 1].Nodes.Add(id, batch_code);
                    System.Windows.Forms.TreeNode[] nodes = t1.Nodes[t1.Nodes.Count - 1].Nodes.Find(id, false);
                    if (unitid == "1-4" || unitid == "1-7")
                    {
                        nodes[0].Nodes.Add("0", "备审库");
                        nodes[0].Nodes.Add("2", "项目计划库");
                        nodes[0].Nodes.Add("1", "批复库");
                        nodes[0].Nodes.Add("3", "资金计划库");
                    }
                }
            }
            if (snode != null)
            {
                tree_view.Nodes[0].Expand();
                // Only year nodes can match snode.Name, because the search does not descend into
                // batch nodes.
                if (tree_view.Nodes[0].Nodes.Find(snode.Name, false).Length > 0)
                {
                    try
                    {
                        tree_view.SelectedNode = tree_view.Nodes[0].Nodes.Find(snode.Name, false)[0];
                    }
                    catch
                    {
                    }
                    tree_view.SelectedNode.Expand();
                }
            }
        }
    }
}
