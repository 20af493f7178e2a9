/*
 * Defines integer event codes grouped into numeric ranges by area, such as jobs in the 1000s,
 * caching in the 3000s, engine and proxy in the 4000s and scaling in the 5000s. When the class is
 * first used, it builds a name-to-code and a code-to-name dictionary from those constants by
 * reflection. The maps cover exactly the public static int fields, so adding a constant adds it to
 * both maps with no other change.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalysisCluster.Shared;

public static class ClusterEventIds {
    public const int DebugInfo = 1;

    public const int APIError = 112;

    //Job
    public const int ReceivedJob = 1001;
    public const int FinishedJob = 1002;
    public const int ReturnedJob = 1003;
    public const int ReceivedTermination = 1004;
    public const int DeletedJob = 1005;
    public const int Terminated = 1006;
    public const int Suicide = 1007;
    public const int NoJobHandler = 1008;
    public const int Started = 1009;
    public const int DisconnectedDedicatedJob = 1010;
    public const int DisconnectedDedicatedHub = 1011;
    public const int ErrorAtLoop = 1012;
    public const int SpotEvictionDetected = 1013;

    //Exception
    public const int Exception = 2001;


    //Caching
    public const int MongoDBAnalysisCache = 3000;
    public const int AddAnalysisFailed = 3001;
    public const int GetBestAnalysisException = 3002;
    public const int MaxDepthOnEmptyLine = 3003;
    public const int MongoDBAnalysisCacheOnLineException = 3004;

    //Engine
    public const int RemoteEngine = 4000;
    public const int AddedJob = 4001;
    public const int ServedStoredAnalyses = 4002;
    public const int DeletedJobBeforeAssigned = 4003;
    public const int Connected = 4004;
    public const int Disconnected = 4005;
    public const int NoConnectionInfo = 4006;
    public const int DownloadFromLandingPage = 4007;
    public const int SlaveNeedsHelpDetected = 4008;
    public const int LandingPageVisited = 4009;
    public const int ApiCall = 4010;
    public const int FeedbackSubmitted = 4011;
    public const int NoSpotHistory = 4012;
    public const int NoInterruptionData = 4013;
    public const int OrphanBillCleaned = 4014;

    // WebSocket Proxy - client-side connectivity
    public const int WebSocketProxyConnected = 4020;
    public const int WebSocketProxyDisconnected = 4021;
    public const int WebSocketProxyError = 4022;
    public const int WebSocketProxySwitching = 4023;
    public const int WebSocketProxyReconnecting = 4024;
    public const int WebSocketProxyReplayComplete = 4025;

    //Scaler
    public const int Scale = 5000;
    public const int DeletePod = 5001;
    public const int CreateServer = 5002;
    public const int DeleteServer = 5003;
    public const int CreateServerFailed = 5004;
    public const int GracefullStop = 5005;
    public const int DeleteNotStartingWorker = 5006;
    public const int DeleteOrphanedWorker = 5007;

    // Team Management Events
    public const int TeamRateApplied = 6000;
    public const int TeamRateLookup = 6001;
    public const int TeamCreated = 6002;
    public const int TeamUpdated = 6003;
    public const int TeamMemberChanged = 6004;

    // Cost Reporting Events
    public const int CostReportCreated = 7000;
    public const int CostReportUpdated = 7001;
    public const int CostReportDeleted = 7002;

    // Spot Analytics Events
    public const int SpotAnalyticsCompare = 7100;

    /// <summary>
    /// Reflection returns const fields as public static literal fields, and GetValue(null) reads
    /// their values; the int filter keeps the two dictionary fields out, so for example "Started"
    /// maps to 1009.
    /// </summary>
    public static Dictionary<string, int> CreateMap() {
        return typeof(ClusterEventIds).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(x => x.FieldType == typeof(int))
            .ToDictionary(
                f => f.Name,
                f => (int)f.GetValue(null)!);
    }

    /// <summary>
    /// Codes become keys here, so every constant must have a distinct value: a repeated number
    /// would make ToDictionary throw, and since the maps are built in static field initializers,
    /// that would surface as a type initialization error on first use of the class. Example: 4004
    /// maps to "Connected".
    /// </summary>
    public static Dictionary<int, string> CreateReverseMap() {
        return typeof(ClusterEventIds).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.FieldType == typeof(int))
            .ToDictionary(
                f => (int)f.GetValue(null)!,
                f => f.Name);
    }

    /// <summary>
    /// Static initializers run in textual order, so this map is built before ValueNameMap; each
    /// runs its own reflection scan and neither depends on the other.
    /// </summary>
    public static Dictionary<string, int> NameValueMap = CreateMap();

    public static Dictionary<int, string> ValueNameMap = CreateReverseMap();
}
