// The engine stand-in and the scripts keep static state: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
