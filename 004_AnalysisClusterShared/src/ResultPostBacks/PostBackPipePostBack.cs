/*
 * Fans a typed job result or progress report out to an ordered list of post-backs. The pipe can
 * only be created through the nested builder, whose methods each append one post-back in call
 * order and return the builder for chaining. PostProgress and PostResult call the post-backs one
 * after another, awaiting each, so the order of builder calls is the order of delivery. An
 * exception from one post-back is logged and does not stop the rest.
 */
using AnalysisCluster.Shared.AnalysisCache;
using AnalysisCluster.Shared.Jobs;
using AnalysisCluster.Shared.JobRegistry;
using AnalysisCluster.Shared.Jobs.Reoccuring;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace AnalysisCluster.Shared.ResultPostBacks;

public class PostBackPipePostBack<TRes> : GenericJobResultPostBack<TRes>
    where TRes : JobResult
{
    /// <summary>
    /// Filled only through AddPostBack, which only the nested builder calls.
    /// </summary>
    private IList<IJobResultPostBack> postBacks;
    private ILogger<PostBackPipePostBack<TRes>> logger;

    // Private constructor to force the use of the builder
    private PostBackPipePostBack()
    {
        this.postBacks = new List<IJobResultPostBack>();
        // Defaults to a no-op logger, so delivery errors go unrecorded unless WithLogger or
        // SetLogger supplies a real one.
        this.logger = NullLogger<PostBackPipePostBack<TRes>>.Instance;
    }

    /// <summary>
    /// Each access creates a new builder wrapping a new pipe, so two reads of Builder never share
    /// post-backs.
    /// </summary>
    public static PostBackPipeBuilder Builder => new PostBackPipeBuilder();

    // Public API methods for adding and using post backs
    public override async Task PostProgress(TRes progress)
    {
        foreach (var postBack in postBacks)
        {
            // Catching per post-back keeps one failing target from blocking later ones, and the
            // caller never sees these exceptions.
            try
            {
                await postBack.PostProgress(progress);
            }
            catch (Exception e)
            {
                // Event id 2001 is also used by PostResult's handler, so the log entry alone does
                // not show which method failed.
                logger.LogError(2001, e, "Exception in PostBack");
            }
        }
    }

    public override async Task PostResult(TRes result)
    {
        foreach (var postBack in postBacks)
        {
            try
            {
                await postBack.PostResult(result);
            }
            catch (Exception e)
            {
                logger.LogError(2001, e, "Exception in PostBack");
            }
        }
    }

    private void AddPostBack(IJobResultPostBack postBack)
    {
        postBacks.Add(postBack);
    }

    public void SetLogger(ILogger<PostBackPipePostBack<TRes>> log)
    {
        this.logger = log;
    }

    public class PostBackPipeBuilder
    {
        private PostBackPipePostBack<TRes> postBack;

        public PostBackPipeBuilder()
        {
            // The builder owns a single pipe instance, and Build hands out that same instance.
            // Builder calls made after Build therefore still change the returned pipe.
            postBack = new PostBackPipePostBack<TRes>();
        }

        public PostBackPipePostBack<TRes> Build()
        {
            return postBack;
        }

        public PostBackPipeBuilder WithLogger(ILogger<PostBackPipePostBack<TRes>> logger)
        {
            postBack.SetLogger(logger);
            return this;
        }

        public PostBackPipeBuilder SetJobId(Guid id)
        {
            postBack.AddPostBack(new SetJobIdResultPostBack(id));
            return this;
        }

        public PostBackPipeBuilder PostTo(string progressUrl, string resultUrl)
        {
            // Each PostTo overload without a client creates a new HttpClient for its URL
            // post-back.
            return PostTo(progressUrl, resultUrl, new HttpClient());
        }

        public PostBackPipeBuilder PostTo(string progressUrl, string resultUrl, HttpClient client)
        {
            return PostTo(new UrlJobResultPostBack.Config()
            {
                ProgressUrl = progressUrl,
                ResultUrl = resultUrl
            }, client);
        }

        public PostBackPipeBuilder PostTo(UrlJobResultPostBack.Config config)
        {
            return PostTo(config, new HttpClient());
        }

        public PostBackPipeBuilder PostTo(UrlJobResultPostBack.Config config, HttpClient client)
        {
            postBack.AddPostBack(new UrlJobResultPostBack(config, client));
            return this;
        }

        public PostBackPipeBuilder CancelToken(CancellationTokenSource cancellationTokenSource)
        {
            postBack.AddPostBack(new CancelTokenPostBack(cancellationTokenSource));
            return this;
        }

        public PostBackPipeBuilder WriteToJobRegistry(IJobRegistry jobRegistry)
        {
            postBack.AddPostBack(new JobRegistryResultPostBack(jobRegistry));
            return this;
        }

        public PostBackPipeBuilder WriteToAnalysisCache(IAnalysisCache cache)
        {
            postBack.AddPostBack(new AnalysisCacheResultListener(cache));
            return this;
        }

        public PostBackPipeBuilder ResetEvent(ManualResetEvent manualResetEvent)
        {
            postBack.AddPostBack(new ResetEventPostBack(manualResetEvent));
            return this;
        }

        public PostBackPipeBuilder CreateReoccuringJob(IJobRegistry registry, AAnalysisJob job)
        {
            // Only recurring jobs get a post-back here. For any other job the builder is returned
            // unchanged, so callers can chain this for every job.
            if (job is ReoccuringJob reoccuringJob)
            {
                postBack.AddPostBack(new ReoccuringJobPostBack(registry, reoccuringJob.JobId));
            }

            return this;
        }
    }
}
