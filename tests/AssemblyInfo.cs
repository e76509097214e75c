// The engine stand-in and the game's managers are process-wide state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
