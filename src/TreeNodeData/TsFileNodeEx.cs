/*
 * Extension method that collects every TsFileNode beneath a container node by walking the tree
 * depth-first.
 */
using System.Collections.Generic;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface.TreeNodeData
{
    public static class TsFileNodeEx
    {
        public static IList<TsFileNode> GetAllTsFileNodes(this TsTocBaseNode containerNode)
        {
            var lst = new List<TsFileNode>();

            foreach (var child in containerNode.Childs)
            {
                // File nodes count as leaves, so their own children are never searched; any other
                // child is walked recursively, keeping child order.
                if (child is TsFileNode)
                    lst.Add((TsFileNode)child);
                else
                    lst.AddRange(GetAllTsFileNodes(child));
            }

            return lst;
        }
    }
}
