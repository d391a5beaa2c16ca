/*
 * Relays selections between result views and their listeners through one shared SelectionService;
 * each On method raises its matching event only when something has subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using LANNOLOR.Services;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    /// <summary>
    /// Deliver the current selection from result view to coordinate service
    /// </summary>
    /// <ID>a file path indicator</ID>
    /// <Data>a data container indicator</Data>
    public class SelectionData
    {
        public string ID;
        public IDictionary<NetElementType, IList<string>> Data;
        /// <summary>
        /// The constructor turns a null dictionary into an empty one, so a newly built instance
        /// never has null Data.
        /// </summary>
        public SelectionData(string id=null, IDictionary<NetElementType, IList<string>> d = null)
        {
            ID = id;
            Data = d ?? new Dictionary<NetElementType, IList<string>>();
        }
    }

    public class SelectionService
    {
        public event EventHandler<EventArgs<SelectionData>> GetSelection;
        public event EventHandler<EventArgs<IList<string>>> GetSelectionIDs;
        public event EventHandler<EventArgs<SelectionData>> ShowSelection;

        private static SelectionService _instance;

        public static SelectionService Instance
        {
            get { return _instance ?? (_instance = new SelectionService()); }
        }

        /// <summary>
        /// Unlike the other two methods, this raises its event even when the list is null.
        /// </summary>
        public void OnGetSelectionIDs(IList<string> sList)
        {
            if (GetSelectionIDs != null)
            {
                GetSelectionIDs(this, new EventArgs<IList<string>>(sList));
            }
        }

        /// <summary>
        /// Null selection data is dropped without raising the event.
        /// </summary>
        public void OnGetSelection(SelectionData sData)
        {
            if (GetSelection != null && sData !=null)
            {
                GetSelection(this, new EventArgs<SelectionData>(sData));
            }
        }

        public void OnShowSelection(SelectionData sData)
        {
            if (ShowSelection != null && sData !=null)
            {
                ShowSelection(this, new EventArgs<SelectionData>(sData));
            }
        }

       
    }
}
