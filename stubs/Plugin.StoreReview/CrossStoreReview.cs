// Stand-in for the Plugin.StoreReview package (not served here; the app store's review prompt is
// outside): the requests are printed to the console.
using System;
using System.Threading.Tasks;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        static readonly Lazy<IStoreReview> current = new Lazy<IStoreReview>(() => new StoreReviewImplementation());

        public static IStoreReview Current => current.Value;
    }

    public interface IStoreReview
    {
        Task RequestReview(bool testMode);

        void OpenStoreReviewPage(string appId);
    }

    class StoreReviewImplementation : IStoreReview
    {
        public Task RequestReview(bool testMode)
        {
            Console.WriteLine($"[StoreReview] review requested{(testMode ? " (test mode)" : "")}");
            return Task.CompletedTask;
        }

        public void OpenStoreReviewPage(string appId)
        {
            Console.WriteLine($"[StoreReview] store review page opened for {appId}");
        }
    }
}
