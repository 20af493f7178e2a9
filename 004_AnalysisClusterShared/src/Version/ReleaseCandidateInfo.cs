/*
 * Carries the upload time and file size of a release candidate.
 */
using System;

namespace AnalysisCluster.Shared.Version;

public class ReleaseCandidateInfo {
    public DateTime UploadDate { get; set; }
    public long FileSize { get; set; }
}
