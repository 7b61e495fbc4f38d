using Xunit;

// Mono's test host has crashed when test classes ran side by side; they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
