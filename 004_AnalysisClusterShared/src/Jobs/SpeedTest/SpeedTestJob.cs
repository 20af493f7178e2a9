/*
 * Defines a speed test job for a named engine and machine type, together with the fixed benchmark
 * its handler runs: fourteen FEN positions, each searched for a fixed move time.
 */
namespace AnalysisCluster.Shared.Jobs.SpeedTest
{
    public class SpeedTestJob : AAnalysisJob
    {
        public const int AnalysisTimePerPositionMs = 6000; //6 seconds

        /// <summary>
        /// The handler walks these in array order, so at 6000 ms each a full run uses about 84
        /// seconds of search when every search takes its full move time; changing the list changes
        /// both the run length and the largest PositionsAnalyzed that can be reported.
        /// </summary>
        public static readonly string[] TestPositions = new[]
        {

            "rnbqkb1r/pppp1ppp/4pn2/8/2P5/5NP1/PP1PPP1P/RNBQKB1R b KQkq - 0 3",
            "rn1qk2r/pbppbppp/1p2pn2/8/2P5/5NP1/PP1PPPBP/RNBQ1RK1 w kq - 0 6",
            "rn1q1rk1/pbp1bppp/1p2pn2/3pN3/2PP4/2N3P1/PP2PPBP/R1BQ1RK1 b - - 0 8",
            "rnq2rk1/p1p1bppp/1p2p3/3bN3/3P4/6P1/PP2PPBP/R1BQ1RK1 w - - 0 11",
            "r1q2rk1/pbpnbppp/1p2p3/8/3PP3/3NB1P1/PP3PBP/R2Q1RK1 b - - 0 13",
            "r2r2k1/pbpqbppp/1p2pn2/8/3PP3/1Q1NBPP1/PP4BP/R4RK1 w - - 0 16",
            "2rrq1k1/pbp1bppp/1p2pn2/4N3/3PP3/1QR1BPP1/PP4BP/5RK1 b - - 0 18",
            "2rr2k1/pb1qbppp/1p2p3/2p5/3PP3/1QR1BPP1/PP4BP/2R3K1 w - - 0 21",
            "3r2k1/pb1q1ppp/1p2p3/2R5/4P3/1Q3PP1/PP4BP/2R3K1 b - - 0 23",
            "3r2k1/pb3ppp/4p3/2p5/4P3/1Q3PP1/PP3q1P/2R2B1K w - - 0 26",
            "6k1/pb3ppp/4p3/2p5/Q3P3/5PP1/Pr3qBP/6RK b - - 0 28",
            "6k1/Q4p1p/2b1p1p1/2p5/P2qP3/5PP1/1r4BP/6RK w - - 0 31",
            "8/2Q2pkp/4p1p1/Pbp5/3qP2P/5PP1/1r4B1/6RK b - - 0 33",
            "8/4Qpk1/4p1pp/Pbp1P3/7P/5PP1/1r3qB1/6RK b - - 0 35",
        };

        public override string Name => "SpeedTest";

        public string MachineType { get; set; } = string.Empty;

        public string EngineName { get; set; } = string.Empty;
    }
}
