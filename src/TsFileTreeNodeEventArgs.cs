/*
 * Event arguments that report a tree-node action on one or more time-series files. Both
 * constructors store a list, so TsFile can always read its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class TsFileTreeNodeEventArgs : EventArgs
    {
        public TsNodeAction Action;

        public TsFileTreeNodeEventArgs(TsFileProperties node, TsNodeAction action)
        {
            TsFileList = new List<TsFileProperties> {node};
            Action = action;
        }

        public TsFileTreeNodeEventArgs(IList<TsFileProperties> tsFileList, TsNodeAction action)
        {
            TsFileList = tsFileList;
            Action = action;
        }

        public IList<TsFileProperties> TsFileList { get; private set; }

        //this is the first item of the TsFileList 
        public TsFileProperties TsFile
        {
            get
            {
                // Returns null when the list is empty; a null list makes FirstOrDefault throw
                // ArgumentNullException.
                return TsFileList.FirstOrDefault();
            }
        }
    }
}
