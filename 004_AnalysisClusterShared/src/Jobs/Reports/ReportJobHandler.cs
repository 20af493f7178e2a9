/*
 * Generates report items for the day before the job's DontStartBefore date by running every
 * registered generator concurrently, then stores all items in one AddReports call. Failures are
 * logged and swallowed, and a ReportJobResult is posted in every case.
 */
using AnalysisCluster.Shared.Reports;
using AnalysisCluster.Shared.Reports.ReportItems;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace AnalysisCluster.Shared.Jobs.Reports
{
    public class ReportJobHandler : GenericJobHandler<ReportJob, ReportJobResult>
    {
        private readonly IReportService reportService;
        private readonly ILogger<ReportJobHandler> logger;
        private readonly IEnumerable<IReportItemGenerator> reportItemGenerators;

        public ReportJobHandler(IReportService reportService, ILogger<ReportJobHandler> logger, IEnumerable<IReportItemGenerator> reportItemGenerators)
        {
            this.reportService = reportService;
            this.logger = logger;
            this.reportItemGenerators = reportItemGenerators;
        }

        public async override Task Handle(ReportJob job, IJobResultPostBack<ReportJobResult> jobResultPostBack)
        {            
            try
            {
                // A missing DontStartBefore throws into the catch below, so it is only logged.
                if(!job.DontStartBefore.HasValue)
                {
                    throw new ArgumentNullException(nameof(job.DontStartBefore));
                }

                DateTime today = job.DontStartBefore.Value.Date;
                // Midnight of the previous day: DontStartBefore at 06:00 on day D gives a
                // startTime of 00:00 on day D-1.
                DateTime startTime = today.AddDays(-1);

                var reportTasks = reportItemGenerators.Select(r => r.GenerateReportItems(startTime));
                // If any generator fails, WhenAll throws and no items from any generator are
                // stored.
                IEnumerable<ReportItem> reportItems = (await Task.WhenAll(reportTasks)).SelectMany(a => a);

               await reportService.AddReports(reportItems);
            }
            catch(Exception ex)
            {
                logger.LogWarning(2001, ex, "Exception in Generate report");
            }
            finally
            {
                await jobResultPostBack.PostResult(new ReportJobResult());
            }
        }

        
    }
}
