using Xunit;

// The engine stand-in keeps one static player loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
