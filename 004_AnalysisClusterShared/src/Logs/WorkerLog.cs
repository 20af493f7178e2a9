/*
 * Models a stored structured log entry with its rendered text, level, timestamp and a flat
 * LogProperties set of known fields. Those fields cover job, scaling and worker events, along with
 * extra string elements and an optional exception tree. ExceptionModel.FromException copies
 * message, source, stack trace and type name, then recurses through inner exceptions, so a chain
 * becomes nested models.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.Jobs.Position;
using AnalysisCluster.Shared.Worker;

namespace AnalysisCluster.Shared.Logs
{
    public class LogMessage
    {
        public string Id { get; set; }

        public string RenderedMessage  { get; set; } = string.Empty;
        public LogLevel LogLevel { get; set; }

        public DateTime TimeStamp { get; set; }

        public LogProperties Properties { get; set; } = new LogProperties();

        public Dictionary<string, string> ExtraElements { get; set; } = new Dictionary<string, string>();

        public ExceptionModel? Exception { get; set; }

    }

    public class LogProperties
    {
        /// <summary>
        /// The event id is wrapped in an object holding Id rather than stored as a bare number.
        /// </summary>
        public EventProxy EventId { get; set; } = new EventProxy();

        public string SourceContext { get; set; } = string.Empty;

        public Guid JobId { get; set; }

        public double Seconds { get; set; }

        public int UrgentJobs { get; set; }

        public double DesiredWorkers { get; set; }

        public int RunningWorkers { get; set; }

        public int IdleWorkers { get; set; }

        public int PendingPods { get; set; }

        public int WorkingNodes { get; set; }

        public int RunningServers { get; set; }
        public int CreatingServers { get; set; }


        public int Cores { get; set; }
        public ServerId? ServerId { get; set; }

        public string Version { get; set; } = string.Empty;


        public string WorkerName { get; set; } = string.Empty;

        public string PodName { get; set; } = string.Empty;

        public Dictionary<string, string> ExtraElements { get; set; } = new Dictionary<string, string>();
    }

    public class EventProxy
    {
        public int Id { get; set; }
    }

    public class ExceptionModel
    {
        public string? Message { get; set; }
        public string? StackTrace { get; set; }
        public string? Source { get; set; }
        public string? Type { get; set; }

        public ExceptionModel? InnerException { get; set; }

        public bool? CSharpNull { get; set; }

        /// <summary>
        /// This tests Type alone, so a model carrying only a Message counts as having no exception.
        /// FromException always sets Type.
        /// </summary>
        public bool HasException => !string.IsNullOrEmpty(Type);

        /// <summary>
        /// Only the InnerException chain is followed. For an AggregateException, only its first
        /// inner exception is kept, and recursion depth equals the chain length.
        /// </summary>
        public static ExceptionModel FromException(Exception e)
        {
            ExceptionModel exceptionModel = new ExceptionModel() { Message = e.Message, Source = e.Source, StackTrace = e.StackTrace, Type = e.GetType().ToString() };
            if (e.InnerException != null)
            {
                exceptionModel.InnerException = FromException(e.InnerException);
            }
            return exceptionModel;
        }
    }
}
