using Xunit;

// The library keeps its user and its credential cache in static singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
