/*
 * Rebuilds the children of the tree's first root node as the user's batches grouped by batch_year.
 * Each batch node has batch_code as its text and id as its value.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

namespace Talraria.Common
{
    public static class WebTreeControl
    {
        public static void intiTreeView(TreeView tree_view, TreeNode snode, string user_id)
        {
            tree_view.Nodes[0].ChildNodes.Clear();
            string strSql2 = "select * from T_Batch where user_id=? order by Found_Time desc";
            DataTable dt = DataManage.GetTablesql(strSql2, ConnType.AccDatabase, user_id);
            Dictionary<string, TreeNode> map_node = new Dictionary<string, TreeNode>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string batch_year = dt.Rows[i]["batch_year"].ToString();
                string id = dt.Rows[i]["id"].ToString();
                string batch_code = dt.Rows[i]["batch_code"].ToString();//批次名称
                // A year node is created the first time its year is seen. The query's Found_Time
                // desc order sets the order of batches within each year.
                if (!map_node.ContainsKey(batch_year)) map_node.Add(batch_year, new TreeNode(batch_year, batch_year));
                map_node[batch_year].ChildNodes.Add(new TreeNode(batch_code,id));
            }
            foreach (KeyValuePair<string, TreeNode> kp in map_node)
            {
                tree_view.Nodes[0].ChildNodes.Add(kp.Value);
            }
            // Only a year node can be reselected, because snode's value is looked up among the
            // year keys; a match also expands the root.
            if (snode != null && map_node.ContainsKey(snode.Value))
            {
                tree_view.Nodes[0].Expand();
                map_node[snode.Value].Selected = true;
            }               
        }
    }
}
