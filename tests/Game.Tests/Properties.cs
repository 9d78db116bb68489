using Xunit;

// The stand-in player is one static frame loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
