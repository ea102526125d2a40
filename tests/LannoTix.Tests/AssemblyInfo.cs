using Xunit;

// Xamarin.Forms keeps its platform in static state: all tests share one process and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
