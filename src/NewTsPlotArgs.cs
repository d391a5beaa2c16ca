/*
 * Event arguments that carry a list of time-series data identifiers. The list reference is stored
 * as given, not copied.
 */
using System;
using System.Collections.Generic;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class NewTsPlotArgs : EventArgs
    {
        public NewTsPlotArgs(IList<TsDataId> data)
        {
            TsData = data;
        }
        public IList<TsDataId> TsData { get; protected set; }
    }
}
