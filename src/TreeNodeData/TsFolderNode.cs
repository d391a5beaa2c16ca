/*
 * Folder node whose name also serves as its display title, and which accepts only file nodes as
 * children.
 */
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using System;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData
{
    public class TsFolderNode : TsTocBaseNode
    {
        public TsFolderNode(string name)
        {
            Name = name;
            Title = name;
        }

        public override void Add(TsTocBaseNode node)
        {
            // A null or non-file node throws before the base add runs.
            if (!(node is TsFileNode))
            {
                throw new InvalidOperationException();
            }
            base.Add(node);
        }
    }
}
