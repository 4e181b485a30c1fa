using Xunit;

// The engine stand-in is static, and the host runs in processes: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
