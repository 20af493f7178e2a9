/*
 * Sends a feedback message and its category to a remote HTTP endpoint and returns the identifier
 * the server assigns. The base address comes from the FEEDBACK_URL environment variable when it is
 * set. Each request carries the current user's name and token from IUserState as headers.
 */
using AnalysisCluster.Shared.Feedback;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using UCIGUI.State;

namespace UCIGUI.Feedback
{
    public class RemoteFeedbackService : IFeedbackService
    {
        /// <summary>
        /// This is read on every access, so a change to the environment variable takes effect on
        /// the next submission.
        /// </summary>
        static string baseUrl => Environment.GetEnvironmentVariable("FEEDBACK_URL") ?? "https://feedback-service.example";

        record FeedbackResponse(Guid Id, string Message);

        private readonly IHttpClientFactory httpClientFactory;
        private readonly IUserState userState;

        public RemoteFeedbackService(IHttpClientFactory httpClientFact, IUserState userStat) 
        {
            httpClientFactory = httpClientFact;
            userState = userStat;
        }

        public async Task<Guid> SubmitFeedbackAsync(string message, FeedbackCategory category)
        {
            var url = $"{baseUrl}/api/feedback";

            var httpClient = httpClientFactory.CreateClient("CB");
            var payload = new { Message = message, Category = category, Version = App.AppVersion.ToString() };

            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(payload) };
            // The username is sent as Base64 of its UTF-8 bytes, so characters that a header value
            // cannot hold still get through; for example "abc" becomes "YWJj".
            request.Headers.Add("AccountName64", Convert.ToBase64String(Encoding.UTF8.GetBytes(userState.Username)));
            request.Headers.Add("AccountToken", userState.Token);

            var response = await httpClient.SendAsync(request);
            // A non-success status throws HttpRequestException, so a rejected submission never
            // returns an id.
            response.EnsureSuccessStatusCode();

            var result = await response.Content.ReadFromJsonAsync<FeedbackResponse>();
            // A null JSON body gives Guid.Empty instead of throwing.
            return result?.Id ?? Guid.Empty;
        }
    }
}
