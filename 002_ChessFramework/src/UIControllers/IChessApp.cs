/*
 * Declares the application contract: a current game and descriptor, a new-game factory, history
 * storage, state saving with an autosave switch, an engine manager, a base directory and internal
 * path lookup.
 */
using System;

namespace ChessFrameWork.UIControllers
{
    public interface IChessApp
    {
        void AddToHistory(CBGame _gm);
        IChessDatabase HistoryDatabase { get; } 
        IChessDatabaseFactory HistoryFactory { get; }
        CBGame CreateNewGame();

        CBGame CurrentGame { get; set; }
        void SaveGameState();
        Boolean AutoSave { get; set; }

        GameDescriptor CurrentGameDescriptor { get; set; }
        String BaseDirectory { get; }
        IChessEngineManager EngineManager { get; }
        String GetInternalPath(String subfolder, String _strLocalFile);
    }
}
