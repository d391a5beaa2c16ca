/*
 * Event data carrying the result map layers to show; each ResultMapLayer only bundles a file's
 * properties, item set, data mode, alias and source id, with no behaviour.
 */
using System;
using System.Collections.Generic;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public class NewResultMapArgs : EventArgs
    {
        public NewResultMapArgs(IList<ResultMapLayer> layers)
        {
            MapLayers = layers;
        }

        public IList<ResultMapLayer> MapLayers { get; protected set; }
    }

    public class ResultMapLayer
    {
        public TsFileProperties File;
        public TsItemSet Type;
        public LayerDataMode Mode;
        public string Alias;
        public Guid SourceId;        
    }
}
