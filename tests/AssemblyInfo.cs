using Xunit;

// Windows Forms under Mono is not safe across threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
