using Xunit;

// The engine stand-in keeps one world (scenes, objects, PlayerPrefs): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
