using Xunit;

// The window tests of the three programs answer their dialogs by looking at the open forms, so no two test classes run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
