/*
 * Enumerations that name tree-node change actions and animation playback states, with Add and None
 * as the default zero values.
 */
using LANNOLOR.ResultPresenter.ResultDataService.Interface;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    public enum TsNodeAction
    {
        Add,
        Remove,
        Update,
        Reload,
        Repair
    }

    public enum AnimateState
    {
        None,
        Run,
        Pause,
        Stop
    }
}
