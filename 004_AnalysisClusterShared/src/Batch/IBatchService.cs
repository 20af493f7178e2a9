/*
 * Persistence contract for batches, their per-position results and batch API keys. A position
 * result is addressed by batch id plus position index, and a batch's results can be read in pages
 * and narrowed by PositionStatus. Progress advances by incrementing completed positions with the
 * actual cost and a failed flag, and completion is queried separately through IsBatchComplete. API
 * keys can be fetched by id, by hash or per user, and can be revoked or have their usage updated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Batch
{
    public interface IBatchService
    {
        // Batch management
        Task<Batch> CreateBatch(Batch batch);
        Task<Batch> GetBatch(Guid batchId);
        Task<Batch> UpdateBatch(Batch batch);
        Task<List<Batch>> GetUserBatches(string username, int limit = 100, int offset = 0);

        // Batch results
        Task<BatchPositionResult> CreatePositionResult(BatchPositionResult result);
        Task<BatchPositionResult> GetPositionResult(Guid batchId, int positionIndex);
        Task<List<BatchPositionResult>> GetBatchResults(Guid batchId, int page = 1, int pageSize = 100, PositionStatus? statusFilter = null);
        Task UpdatePositionResult(Guid batchId, int positionIndex,
            AnalysisCluster.Shared.Jobs.Batch.BatchPositionAnalysisJobResult analysisResult,
            decimal actualCost,
            PositionStatus? status = null,
            string errorMessage = null);

        // Progress tracking
        Task IncrementCompletedPositions(Guid batchId, decimal actualCost, bool failed = false);
        Task<bool> IsBatchComplete(Guid batchId);

        // API Key management
        Task<BatchApiKey> CreateApiKey(BatchApiKey apiKey);
        Task<BatchApiKey> GetApiKey(Guid keyId);
        Task<BatchApiKey> GetApiKeyByHash(string keyHash);
        Task<List<BatchApiKey>> GetUserApiKeys(string username);
        Task RevokeApiKey(Guid keyId);
        Task UpdateApiKeyUsage(Guid keyId);
    }
}
