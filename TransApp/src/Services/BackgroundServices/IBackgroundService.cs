/*
 * Starts the sync-to-server job, optionally with a cancellation source, and subscribes or
 * unsubscribes connectivity-change handling.
 */
using System.Threading;

namespace TransApp.Services.BackgroundServices
{
    public interface IBackgroundService
    {
        void RunSyncToServerService(CancellationTokenSource cancellationToken = null);
        void SubscribeConnectivityChangedEvent();
        void UnSubscribeConnectivityChangedEvent();
    }
}
