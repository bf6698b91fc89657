// The phone is one per process: tests take turns on it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
