using Xunit;

// The engine stand-in keeps one scene and one clock per process, as the Unity player does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
