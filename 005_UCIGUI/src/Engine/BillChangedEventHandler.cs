/*
 * Delegate for handlers that receive a single BillChanged notification.
 */
using AnalysisCluster.Shared.DedicatedEngineHub;

namespace UCIGUI.Engine;

public delegate void BillChangedEventHandler(BillChanged billChanged);
