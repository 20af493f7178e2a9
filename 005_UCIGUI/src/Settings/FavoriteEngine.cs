using System;
using AnalysisCluster.Shared.Billing;

namespace UCIGUI.Settings;

/// <summary>
/// The default engine: the offer and engine to start, and whether App starts it on the GUI's first isready.
/// </summary>
public record FavoriteEngine(BillingInterval Interval, Guid OfferId, string? EngineName, bool AutoStart);
