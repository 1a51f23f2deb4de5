using Xunit;

// The engine is static, so tests that use it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
