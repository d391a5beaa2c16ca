using System;

namespace LANNOLOR.ResultPresenter.ResultDataService.Interface
{
    /// <summary>
    /// Properties of one result file; SourceId ties the file to the tree node that shows it.
    /// </summary>
    public class TsFileProperties
    {
        public string FilePath;
        public Guid SourceId;
    }

    public class TsDataId
    {
    }

    public enum TsItemSet
    {
    }

    public enum LayerDataMode
    {
    }

    public enum NetElementType
    {
    }
}
