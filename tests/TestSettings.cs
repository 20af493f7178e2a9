using Xunit;

// The service addresses are process-wide environment variables (VALVINIX_URL, REMOTEENGINE_URL, ...), each test class
// points them at its own stand-in server, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
