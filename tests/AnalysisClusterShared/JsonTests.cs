/*
 * Checks that every job and result type survives a JSON round trip with the shared serializer
 * options when written and read through its abstract base type. It also checks that a dictionary
 * keyed by ServerId survives one. Each case compares the runtime type, plus fields that a default
 * value would not match.
 */
using AnalysisCluster.Shared;
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Batch;
using AnalysisCluster.Shared.Jobs.Dedicated;
using AnalysisCluster.Shared.Jobs.Infinite;
using AnalysisCluster.Shared.Jobs.MachineSpeed;
using AnalysisCluster.Shared.Jobs.Position;
using AnalysisCluster.Shared.Jobs.Reports;
using AnalysisCluster.Shared.Jobs.SpeedTest;
using AnalysisCluster.Shared.Jobs.Suicide;
using AnalysisCluster.Shared.Worker;
using ChessFrameWork;
using System.Text.Json;
using Xunit;

namespace Tests.AnalysisClusterShared;

public class JsonTests
{
    [Fact]
    public void EveryJobAndResultTypeRoundTripsThroughItsBaseType()
    {
        AAnalysisJob[] jobs =
        [
            new PositionAnalysisJob { FEN = "8/8/8/8/8/8/8/K6k w - - 0 1", Depth = 7 }, new InfiniteAnalysisJob(), new DedicatedJob { ConnectionId = "c" },
            new ReportJob(), NullJob.Instance, new BatchPositionAnalysisJob { PositionIndex = 3 }, new SpeedTestJob(), new MachineSpeedJob(), new SuicideJob()
        ];
        foreach (var job in jobs)
        {
            // The static type here is AAnalysisJob, so the JSON is written for the base type.
            // Getting the exact subtype back shows that the JSON records which type was written.
            var back = JsonSerializer.Deserialize<AAnalysisJob>(JsonSerializer.Serialize(job, JsonSerializerOpts.Default), JsonSerializerOpts.Default)!;
            Assert.IsType(job.GetType(), back);
            // JobId and JobPriority are compared together as one tuple.
            Assert.Equal((job.JobId, job.JobPriority), (back.JobId, back.JobPriority));
        }
        // A member that exists only on the subtype, Depth 7, must survive as well, not just the
        // base members.
        Assert.Equal(7, ((PositionAnalysisJob)JsonSerializer.Deserialize<AAnalysisJob>(JsonSerializer.Serialize<AAnalysisJob>(jobs[0], JsonSerializerOpts.Default), JsonSerializerOpts.Default)!).Depth);

        var line = new EngineSearchInfo { Depth = 9, PV = [LWMove.Parse("e2e4"), LWMove.Parse("e7e5")] };
        JobResult[] results =
        [
            new PositionAnalysisJobResult { LineInfo = line }, new InfiniteJobResult(), new ReportJobResult(), new DedicatedJobReadyResult { EnginePort = 8080 },
            new DedicatedJobResult(), new BatchPositionAnalysisJobResult { AllLines = [line] }, new SuicideJobResult(new SuicideJob()),
            new SpeedTestJobResult { PositionsAnalyzed = 14 }, new MachineSpeedJobResult()
        ];
        foreach (var result in results)
        {
            // A fresh JobId gives the comparison below a value other than the default to check.
            result.JobId = Guid.NewGuid();
            var back = JsonSerializer.Deserialize<JobResult>(JsonSerializer.Serialize(result, JsonSerializerOpts.Default), JsonSerializerOpts.Default)!;
            Assert.IsType(result.GetType(), back);
            Assert.Equal(result.JobId, back.JobId);
        }
        var position = (PositionAnalysisJobResult)JsonSerializer.Deserialize<JobResult>(JsonSerializer.Serialize<JobResult>(results[0], JsonSerializerOpts.Default), JsonSerializerOpts.Default)!;
        // The PV moves are read back from JSON and must print as the same move strings, in the
        // same order.
        Assert.Equal(["e2e4", "e7e5"], position.LineInfo.PV.Select(m => m.ToString()));
        Assert.Equal(8080, ((DedicatedJobReadyResult)JsonSerializer.Deserialize<JobResult>(JsonSerializer.Serialize(results[3], JsonSerializerOpts.Default), JsonSerializerOpts.Default)!).EnginePort);
    }

    [Fact]
    public void QueueSizesKeyedByServerIdRoundTrip()
    {
        var sizes = new QueueSizeServerId();
        // As a dictionary key, ServerId is written as a JSON property name, which for this spot
        // server is the string checked below.
        sizes.Items[new ServerId("aws", "i-1", true)] = new QueueSizeItem { Urgent = 2 };
        // The Empty server id used as a key must also come back as an equal key.
        sizes.Items[ServerId.Empty] = new QueueSizeItem { NotSoUrgent = 5 };

        string json = JsonSerializer.Serialize(sizes, JsonSerializerOpts.Default);
        Assert.Contains("\"aws/i-1?spot=true\"", json);
        var back = JsonSerializer.Deserialize<QueueSizeServerId>(json, JsonSerializerOpts.Default)!;
        Assert.Equal(2, back.Items[new ServerId("aws", "i-1", true)].Urgent);
        Assert.Equal(5, back.Items[ServerId.Empty].NotSoUrgent);
    }
}
