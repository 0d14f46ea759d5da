using Xunit;

// The add-in keeps process-wide state (its dialog and model), and the climate server's address is
// an environment variable: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
