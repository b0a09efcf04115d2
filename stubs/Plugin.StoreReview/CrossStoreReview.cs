// Stand-in for Plugin.StoreReview: the app store's review dialog is not here, so a request is
// recorded and printed as one line.
using System;
using System.Threading.Tasks;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }
}

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        private static readonly StoreReviewImplementation _current = new StoreReviewImplementation();

        public static bool IsSupported => true;

        public static IStoreReview Current => _current;

        /// <summary>
        /// How many reviews were asked for since the process started.
        /// </summary>
        public static int RequestCount => _current.RequestCount;

        private class StoreReviewImplementation : IStoreReview
        {
            public int RequestCount;

            public Task RequestReview(bool testMode)
            {
                RequestCount++;
                Console.WriteLine($"[store review] review requested{(testMode ? " (test mode)" : "")}");
                return Task.CompletedTask;
            }
        }
    }
}
