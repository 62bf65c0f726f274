using Xunit;

// The in-process test drives the engine stand-in, whose state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
