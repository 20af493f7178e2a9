/*
 * Decides for each game whether it should be saved, returning true to save it.
 */
using System;

namespace ChessFrameWork.UIControllers
{
    public interface IWorthHistoryEvaluator
    {
        Boolean IsToSave(CBGame _gm);
    }
}
