using BrariNor.Xamarin.Core.DatabaseServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Services.Interfaces;
using TransApp.Utility.RestServices;
using Xamarin.Essentials;

namespace TransApp.Services.BackgroundServices
{
    /// <summary>
    /// Sends what was done offline once the connection returns: first the queued API calls in
    /// the order they were made, then the attachments saved offline.
    /// </summary>
    public class BackgroundService : IBackgroundService
    {
        private readonly IApiManager _apiManager;
        private readonly IDatabaseService _dbService;
        private readonly IEntityAttachmentService _entityAttachmentService;
        private readonly ILogWriter _logWriter;
        private int _isSyncRunning;

        public BackgroundService(IApiManager apiManager, IDatabaseService dbService,
            IEntityAttachmentService entityAttachmentService, ILogWriter logWriter)
        {
            _apiManager = apiManager;
            _dbService = dbService;
            _entityAttachmentService = entityAttachmentService;
            _logWriter = logWriter;
        }

        /// <summary>
        /// Runs on a pool thread; a call while a sync is running does nothing.
        /// </summary>
        public void RunSyncToServerService(CancellationTokenSource cancellationToken = null)
        {
            if (Interlocked.Exchange(ref _isSyncRunning, 1) == 1)
            {
                return;
            }

            var token = cancellationToken?.Token ?? CancellationToken.None;
            Task.Run(async () =>
            {
                try
                {
                    if (await ReplayOfflineTransactions(token))
                    {
                        await UploadOfflineAttachments(token);
                    }
                }
                catch (Exception ex)
                {
                    _logWriter?.WriteError(ex, true, nameof(RunSyncToServerService));
                }
                finally
                {
                    Interlocked.Exchange(ref _isSyncRunning, 0);
                }
            });
        }

        public void SubscribeConnectivityChangedEvent()
        {
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        public void UnSubscribeConnectivityChangedEvent()
        {
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                RunSyncToServerService();
            }
        }

        /// <summary>
        /// Each call that went out is removed from the queue. The replay stops at the first call
        /// that could not be sent, so the later ones, which may rest on it, wait for the next sync.
        /// True when the queue is empty.
        /// </summary>
        private async Task<bool> ReplayOfflineTransactions(CancellationToken token)
        {
            var queue = await _dbService.GetAllAsync<OfflineTransactionTable>();
            foreach (var transaction in queue.OrderBy(x => x.Id))
            {
                if (token.IsCancellationRequested || Connectivity.NetworkAccess != NetworkAccess.Internet
                    || !await Replay(transaction))
                {
                    return false;
                }
                await _dbService.DeleteAsync(transaction);
            }
            return true;
        }

        /// <summary>
        /// A call counts as sent once the server answered it; an answer other than success is
        /// logged, as sending it again would not change it.
        /// </summary>
        private async Task<bool> Replay(OfflineTransactionTable transaction)
        {
            HttpResponseMessage response;
            switch (transaction.MethodType)
            {
                case APIMethodType.PostDataObjectAsync:
                    response = await _apiManager.PostDataObjectAsync<JToken, HttpResponseMessage>(ParseJson(transaction.JsonDataObject), transaction.ApiUrl);
                    break;

                case APIMethodType.PostDataObjectAndGetHTTPResnponseAsync:
                    response = await _apiManager.PostDataObjectAndGetHTTPResnponseAsync(ParseJson(transaction.JsonDataObject), transaction.ApiUrl);
                    break;

                case APIMethodType.GetDataObjectFromAPI:
                    response = await _apiManager.GetDataObjectFromAPI<HttpResponseMessage>(transaction.ApiUrl);
                    break;

                case APIMethodType.PostMultiPartContentAsync:
                    var attachments = JsonConvert.DeserializeObject<List<BaseEntityAttachmentModel>>(transaction.JsonDataObject);
                    return await _entityAttachmentService.UploadEntityAttachments(attachments);

                default:
                    return false;
            }

            if (response != null && !response.IsSuccessStatusCode)
            {
                _logWriter?.WriteError($"{transaction.ApiUrl} answered {(int)response.StatusCode} to a queued call", nameof(Replay));
            }
            return response != null;
        }

        private static JToken ParseJson(string json)
        {
            return string.IsNullOrEmpty(json) ? null : JToken.Parse(json);
        }

        /// <summary>
        /// The attachments saved offline go in one upload and leave the table once it succeeds.
        /// </summary>
        private async Task UploadOfflineAttachments(CancellationToken token)
        {
            var saved = await _dbService.GetAllAsync<AttachmentsTable>();
            if (saved.Count == 0 || token.IsCancellationRequested)
            {
                return;
            }

            var attachments = saved.Select(x => new BaseEntityAttachmentModel
            {
                Category = x.Category,
                EntityCode = x.EntityCode,
                EntityType = x.EntityType,
                File = x.FileBytes,
                FilePath = x.FilePath,
                FileType = x.FileType
            }).ToList();
            if (await _entityAttachmentService.UploadEntityAttachments(attachments))
            {
                foreach (var attachment in saved)
                {
                    await _dbService.DeleteAsync(attachment);
                }
            }
        }
    }
}
