/*
 * Placeholder job type; its constructor is private and marked for JSON, so code uses the shared
 * Instance.
 */
using System;

namespace AnalysisCluster.Shared.Jobs
{
    public class NullJob : AAnalysisJob
    {
        public const string JobName = "NullJob";
        [System.Text.Json.Serialization.JsonConstructor]
        private NullJob()
        {

        }

        public static NullJob Instance { get; } = new NullJob() { JobId = Guid.Empty } ;

        public override string Name => JobName;
    }
}
