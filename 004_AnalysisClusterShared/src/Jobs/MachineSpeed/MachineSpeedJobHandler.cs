/*
 * Measures an engine's search speed by running a one-minute search on the start position and
 * saving the last reported nodes per second under the job's machine type and engine name. Handle
 * blocks on a ManualResetEvent that the private Listener sets on best move, then detaches the
 * listener, saves the speed and posts an empty result.
 */
using AnalysisCluster.Shared.EngineCatalog;
using ChessFrameWork;
using System;

namespace AnalysisCluster.Shared.Jobs.MachineSpeed
{
    public class MachineSpeedJobHandler : GenericJobHandler<MachineSpeedJob, MachineSpeedJobResult>
    {
        private readonly IChessEngineFactory chessEngineFactory;
        private readonly IMachineSpeedService machineSpeedService;

        public MachineSpeedJobHandler(IChessEngineFactory chessEngineFactory, IMachineSpeedService machineSpeedService)
        {
            this.chessEngineFactory = chessEngineFactory;
            this.machineSpeedService = machineSpeedService;
        }

        public override async Task Handle(MachineSpeedJob job, IJobResultPostBack<MachineSpeedJobResult> jobResultPostBack)
        {
            IChessEngine chessEngine = this.chessEngineFactory.CreateEngine(job.EngineName);
            ChessPosition position = ChessPosition.StartPosition;
            ManualResetEvent resetEvent = new ManualResetEvent(false);
            var listener = new Listener(resetEvent);

            chessEngine.SetMultiPV(1);
            chessEngine.AddListener(listener);

            // MoveTime is 60000 ms; WaitOne has no timeout, so the handler thread blocks until
            // OnBestMove fires.
            chessEngine.Go(position, new GoCmd() { MoveTime = (int)TimeSpan.FromMinutes(1).TotalMilliseconds });
            resetEvent.WaitOne();

            chessEngine.RemoveListener(listener);

            // NPS is the value from the last OnInfo before the best move, or 0 if no info arrived.
            await machineSpeedService.SaveSpeed(job.MachineType, job.EngineName, listener.NPS);

            await jobResultPostBack.PostResult(new MachineSpeedJobResult() { });
        }


        private class Listener : ChessEngineListener
        {
            private ManualResetEvent resetEvent;
            public Listener(ManualResetEvent resetEvent)
            {
                this.resetEvent = resetEvent;
            }

            public int NPS { get; set; }
            public override void OnInfo(IChessEngine _sender, int _depth, int _seldepth, long _nodes, int _nps)
            {
                NPS = _nps;
            }

            public override void OnBestMove(IChessEngine _sender, LWMove _mvBest, LWMove _mvPonder)
            {
                // Setting the event releases the WaitOne in Handle.
                resetEvent.Set();
            }
        }
    }

    public class MachineSpeedJobResult : JobResult
    {
        public override string ResultName => "MachineSpeedResult";
    }
}
