/*
 * Observable engine state, with run state, job identifiers, primary-engine readiness, bill history
 * and job creation time.
 */
using AnalysisCluster.Shared.DedicatedEngineHub;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace UCIGUI.State;

public interface IEngineState : INotifyPropertyChanged
{
    EngineRunState EngineState { get; set; }
    Guid JobId { get; set; }
    Guid CurrentJobId { get; set; }
    bool IsPrimaryEngineReady { get; set; }
    IEnumerable<BillChanged> BillEvents { get; }
    /// <summary>
    /// BillEvents has only a getter, so bill changes arrive through UpdateBill.
    /// </summary>
    void UpdateBill(BillChanged billChanged);
    DateTime? JobCreated { get; }
}
