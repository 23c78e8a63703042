/*
 * Builds the batch tree in both its Web and Windows Forms versions from UserId's three batches. It
 * checks grouping by year with the newest year first, and batch nodes that carry code and id. It
 * also checks that units 1-4 and 1-7 alone get the four library nodes, and that the year node
 * passed in is selected.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Forms = System.Windows.Forms;
using Web = System.Web.UI.WebControls;

namespace Talraria.Common.Tests
{
    /// <summary>
    /// Web 与 Windows Forms 的批次树。
    /// </summary>
    [Collection("Database")]
    public class TreeTests
    {
        private const string UserId = DatabaseFixture.UserId;

        private static Forms.TreeView FormsTree(string unitid)
        {
            Forms.TreeView tree = new Forms.TreeView();
            tree.Nodes.Add("root", "root");
            // The passed node only supplies a name, which is matched against year nodes to select
            // and expand one.
            WindowsTreeControl.intiTreeView(tree, new Forms.TreeNode { Name = "2024" }, UserId, unitid);
            return tree;
        }

        private static IEnumerable<Forms.TreeNode> Batches(Forms.TreeView tree)
        {
            // Flattens every batch node of every year, so the counts below cover all three
            // batches.
            return tree.Nodes[0].Nodes.Cast<Forms.TreeNode>().SelectMany(year => year.Nodes.Cast<Forms.TreeNode>());
        }

        [Fact]
        public void WebTreeGroupsBatchesUnderYearsAndSelectsTheYear()
        {
            Web.TreeView tree = new Web.TreeView();
            tree.Nodes.Add(new Web.TreeNode("root", "root"));

            WebTreeControl.intiTreeView(tree, new Web.TreeNode("2024", "2024"), UserId);

            Web.TreeNodeCollection years = tree.Nodes[0].ChildNodes;
            Assert.Equal(new[] { "2025", "2024" }, years.Cast<Web.TreeNode>().Select(n => n.Value));
            // Batch order within a year follows the query, newest first.
            Assert.Equal(new[] { "B2024-2:2", "B2024-1:1" }, years[1].ChildNodes.Cast<Web.TreeNode>().Select(n => n.Text + ":" + n.Value));
            Assert.True(years[1].Selected);
        }

        [Fact]
        public void FormsTreeGroupsBatchesUnderYearsWithTheLibraries()
        {
            Forms.TreeView tree = FormsTree("1-4");

            Forms.TreeNodeCollection years = tree.Nodes[0].Nodes;
            Assert.Equal(new[] { "2025", "2024" }, years.Cast<Forms.TreeNode>().Select(n => n.Name));
            Assert.Equal(new[] { "B2024-2:2", "B2024-1:1" }, years[1].Nodes.Cast<Forms.TreeNode>().Select(n => n.Text + ":" + n.Name));
            // Nodes[1] is batch 1; the libraries appear in insertion order.
            Assert.Equal(new[] { "备审库", "项目计划库", "批复库", "资金计划库" }, years[1].Nodes[1].Nodes.Cast<Forms.TreeNode>().Select(n => n.Text));
            Assert.Same(years[1], tree.SelectedNode);
            Assert.True(years[1].IsExpanded);
        }

        [Fact]
        public void FormsTreeAddsTheLibrariesForUnits1_4And1_7Only()
        {
            Assert.Equal(new[] { 4, 4, 4 }, Batches(FormsTree("1-7")).Select(n => n.Nodes.Count));
            // Any other unit id, here 1-6, gets bare batch nodes.
            Assert.Equal(new[] { 0, 0, 0 }, Batches(FormsTree("1-6")).Select(n => n.Nodes.Count));
        }
    }
}
