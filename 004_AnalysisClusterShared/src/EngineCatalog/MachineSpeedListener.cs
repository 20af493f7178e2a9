/*
 * Records an engine's search speed. OnInfo keeps the latest NPS reading, and OnBestMove saves it
 * through IMachineSpeedService under this server's ID and the engine's name; save failures are
 * swallowed.
 */
using ChessFrameWork;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.EngineCatalog;

public class MachineSpeedListener(IMachineSpeedService machineSpeedService, ServerId serverId) : ChessEngineListener
{
    private IMachineSpeedService machineSpeedService = machineSpeedService;
    private ServerId serverId = serverId;
    private int nps;
    public override void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps)
    {
        // Zero readings are skipped, so a search that reports none saves the previous search's
        // value.
        if (_nps > 0)
        {
            nps = _nps;
        }
        base.OnInfo(_sender, _depth, _seldepth, _nodes, _nps);
    }
    public override async void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder)
    {
        // Searches shorter than 3000 ms are not saved.
        if (_sender.CalculatingMilliseconds < 3000)
        {
            return;
        }
        try
        {
            await machineSpeedService.SaveSpeed(serverId.ToString(), _sender.Name, nps);
        }
        catch
        {
            // The speed reading is optional; a failed save must not end the process.
        }
    }
}
