/*
 * Produces an endless stream of position-analysis jobs by playing one random move per call on a
 * shared board. Each job carries the resulting FEN, a random depth from 20 to 29 and a random
 * MultiPV from 1 to 3. A semaphore lets only one caller at a time touch the board and the Random
 * instance.
 */
using AnalysisCluster.Shared.Jobs.Position;
using ChessFrameWork;
using System;
using System.Linq;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Jobs;

namespace AnalysisCluster.Shared.JobRegistry
{
  public class DumpJobProvider : IJobProvider
  {
    private ChessPosition position = new();
    private readonly Random random = new();
    private readonly System.Threading.SemaphoreSlim semaphore = new(1);

    public async Task<AAnalysisJob?> GetNext(int minPriority)
    {
      await semaphore.WaitAsync();
      var doesNotAdmitDraw = DrawChecker.Check(new GameDescriptor(position, position.MoveNo)) == DrawChecker.DrawType.NO;
      var mvlist = new ChessMoveList();
      position.CreateMoveList(mvlist);
      mvlist.FilterLegal(position);
      // The walk restarts from a fresh starting position when no legal move is left or when the
      // draw check answers NO.
      if (!mvlist.Any() || doesNotAdmitDraw)
      {
        position = new ChessPosition();
        position.CreateMoveList(mvlist);
      }

      // Random.Next has an exclusive upper bound, so any index from 0 to Count - 1 can be picked.
      var newMv = mvlist[random.Next(0, mvlist.Count)];
      position.Execute(newMv);

      var job = new PositionAnalysisJob() { FEN = position.GetFENString(), Depth = random.Next(20, 30), MultiPV = random.Next(1,4) };

      semaphore.Release();
      return job;
    }
  }
}
