using Xunit;

// Several tests change the process's working directory, which the code under test reads from.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
