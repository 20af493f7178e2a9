/*
 * Properties missing from settings.json keep these initial values when it is deserialized.
 */
using System;
using AnalysisCluster.Shared.Billing;

namespace UCIGUI.Settings;

/// <summary>
/// What settings.json holds.
/// </summary>
public class UserSettings
{
    public WindowBounds WindowBounds { get; set; } = new();

    /// <summary>
    /// AutoStart starts false, so no engine starts by default.
    /// </summary>
    public FavoriteEngine FavoriteEngine { get; set; } = new(BillingInterval.Daily, Guid.Empty, null, false);
}
