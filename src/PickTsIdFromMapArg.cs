/*
 * Event data naming a file and item set, with a callback that receives the list of picked data
 * ids.
 */
using System;
using System.Collections.Generic;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class PickTsIdFromMapArg : EventArgs
    {
        public TsFileProperties TsFile;
        public TsItemSet ItemSet;
        public Func<IList<TsDataId>, bool> PickedCallback;
    }
}
