/*
 * Tree root node with no parent, which refuses to have another root nested under it.
 */
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using System;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData
{
    public class TsTocRootNode : TsTocBaseNode
    {
        public TsTocRootNode()
        {
            Parent = null;
        }

        public override void Add(TsTocBaseNode node)
        {
            // Null and any non-root node pass through to the base add.
            if (node is TsTocRootNode)
            {
                throw new InvalidOperationException();
            }
            base.Add(node);
        }
    }
}
