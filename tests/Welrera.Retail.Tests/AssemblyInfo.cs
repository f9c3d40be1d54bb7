using Xunit;

// The program's DAL classes share one static connection string (DbCreator), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
