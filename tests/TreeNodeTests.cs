/*
 * Checks the result tree: how nodes hold children, how they move among their siblings and how file
 * nodes keep paths relative to a base. The listing order is read back through GetAllTsFileNodes,
 * which visits files depth first in child order. The path test also covers the static
 * GlobalBasePath, which a new node with a relative path is resolved against.
 */
using System;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData;
using Xunit;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.Tests
{
    // One class, so the tests that set the static GlobalBasePath never run beside the others.
    public class TreeNodeTests
    {
        private static string Order(TsTocBaseNode container)
        {
            return string.Join(",", container.GetAllTsFileNodes().Select(n => n.Name));
        }

        [Fact]
        public void TreeListsEveryFileDepthFirstInChildOrder()
        {
            var root = new TsTocRootNode();
            var folder = new TsFolderNode("run1");
            root.Add(new TsFolderNode("empty"));
            root.Add(folder);
            folder.Add(new TsFileNode("C:/results/run1/a.res"));
            folder.Add(new TsFileNode("C:/results/run1/b.res"));
            root.Add(new TsFileNode("C:/results/c.res"));

            // The empty folder adds no entries, and folder files come before the later root file.
            Assert.Equal("a.res,b.res,c.res", Order(root));
            Assert.Same(folder, folder.Childs[1].Parent);
        }

        [Fact]
        public void AddRefusesWhatTheNodeCannotHold()
        {
            var root = new TsTocRootNode();
            var folder = new TsFolderNode("run1");
            var file = new TsFileNode("C:/results/a.res");

            Assert.Throws<InvalidOperationException>(() => root.Add(new TsTocRootNode()));
            Assert.Throws<InvalidOperationException>(() => folder.Add(new TsFolderNode("inner")));
            Assert.Throws<InvalidOperationException>(() => file.Add(new TsFileNode("C:/results/b.res")));
            // A refused Add leaves the child lists as they were.
            Assert.Empty(root.Childs);
            Assert.Empty(folder.Childs);
        }

        [Fact]
        public void MoveShiftsANodeAmongItsSiblings()
        {
            var root = new TsTocRootNode();
            var a = new TsFileNode("C:/results/a.res");
            root.Add(a);
            root.Add(new TsFileNode("C:/results/b.res"));
            root.Add(new TsFileNode("C:/results/c.res"));

            // Move returns the signed distance it shifted: a goes from index 0 to index 2.
            // Move2End(true) then sends it back to the front and reports -2.
            Assert.Equal(2, a.Move(2));
            Assert.Equal("b.res,c.res,a.res", Order(root));
            Assert.Equal(-2, a.Move2End(true));
            Assert.Equal("a.res,b.res,c.res", Order(root));
        }

        [Fact]
        public void MoveOutsideTheListOrWithoutSiblingsStaysPut()
        {
            var root = new TsTocRootNode();
            var folder = new TsFolderNode("run1");
            var lone = new TsFileNode("C:/results/run1/a.res");
            var last = new TsFileNode("C:/results/c.res");
            root.Add(folder);
            folder.Add(lone);
            root.Add(last);

            // A move that would leave the sibling list, a move to the end for a node already at
            // the end, and a move for an only child all return 0 and change nothing.
            Assert.Equal(0, folder.Move(-1));
            Assert.Equal(0, last.Move(1));
            Assert.Equal(0, last.Move2End(false));
            Assert.Equal(0, lone.Move2End(true));
            Assert.Same(folder, root.Childs[0]);
        }

        [Fact]
        public void FilePathsAreStoredUnderTheBaseAndFollowANewBase()
        {
            var node = new TsFileNode("C:/results/run1/a.res", "first run");
            Assert.Equal("C:/results/run1/a.res", node.FilePath);
            Assert.Equal("first run", node.Title);

            node.FilePathBase = @"C:\results";
            // Below the base, FilePath gives the relative part, keeping the forward slashes of the
            // path it was given.
            Assert.Equal("run1/a.res", node.FilePath);
            node.FilePath = @"run2\b.res";
            Assert.Equal(@"C:\results\run2\b.res", node.Description);
            node.FilePathBase = @"D:\archive";
            // Only the base is swapped; the relative run2\b.res is kept.
            Assert.Equal(@"D:\archive\run2\b.res", node.Description);
            Assert.Equal(node.Id, node.FileProperties.SourceId);

            TsTocBaseNode.GlobalBasePath = @"C:\results";
            try
            {
                var relative = new TsFileNode(@"run1\c.res");
                // A relative path given to the constructor is joined to GlobalBasePath in
                // FileProperties.FilePath, while FilePath shows it relative with forward slashes.
                Assert.Equal(@"C:\results\run1\c.res", relative.FileProperties.FilePath);
                Assert.Equal("run1/c.res", relative.FilePath);
            }
            finally
            {
                // The static base is cleared even on failure, so later tests start without one.
                TsTocBaseNode.GlobalBasePath = null;
            }
        }
    }
}
