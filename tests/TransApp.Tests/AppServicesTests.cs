using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DatabaseServices;
using Newtonsoft.Json.Linq;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.DataManager.LocalDB.Tables;
using TransApp.Helper.EventArg;
using TransApp.Model.Employee;
using TransApp.Model.TripDetail;
using TransApp.Model.UserProfile;
using TransApp.Services;
using TransApp.Services.BackgroundServices;
using TransApp.Services.Interfaces;
using TransApp.Utility.RestServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TransApp.Tests
{
    [Collection("Device state")]
    public class AppServicesTests
    {
        private readonly SqliteDatabaseService _db = new SqliteDatabaseService();
        private readonly RecordingApi _api = new RecordingApi();
        private readonly RecordingUploader _uploader = new RecordingUploader();

        public AppServicesTests()
        {
            Environment.SetEnvironmentVariable("TRANSAPP_DATA_DIR", Path.Combine(Path.GetTempPath(), "TransApp.AppServicesTests." + Guid.NewGuid().ToString("N")));
            // The app data folder must exist before tables are created; CreateDirectory does
            // nothing if it already exists.
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            // Blocks with Wait because a constructor cannot await; both tables must exist before
            // any test queues rows.
            _db.CreateTableAsync<OfflineTransactionTable>().Wait();
            _db.CreateTableAsync<AttachmentsTable>().Wait();
        }

        [Fact]
        public async Task BackgroundServiceReplaysTheOfflineQueueInOrderWhenTheConnectionReturns()
        {
            // Offline first, so that queuing the calls sends nothing.
            Connectivity.NetworkAccess = NetworkAccess.None;
            await Queue("http://api.test/driver/arriveAtStop", APIMethodType.PostDataObjectAndGetHTTPResnponseAsync, "{\"stopID\":\"7\"}");
            await Queue("http://api.test/stop/loadingUnloadingStart", APIMethodType.PostDataObjectAsync, "{\"stopID\":\"7\"}");
            await Queue("http://api.test/uploadEntityAttachment", APIMethodType.PostMultiPartContentAsync, "[{\"EntityCode\":\"7\",\"EntityType\":1}]");
            await _db.InsertAsync(new AttachmentsTable { EntityCode = "L1", EntityType = AttachmentEntityType.LOAD, FileBytes = new byte[] { 1 } });
            var service = new BackgroundService(_api, _db, _uploader, null);
            service.SubscribeConnectivityChangedEvent();
            try
            {
                // Nothing may reach the API while the network is down, even after the service has
                // subscribed.
                Assert.Empty(_api.Calls);

                // The service subscribed above is expected to react to this change and start
                // replaying the queue.
                Connectivity.NetworkAccess = NetworkAccess.Internet;

                // Attachments are emptied only after the queue has been replayed, so an empty
                // table is the signal that the whole run is done.
                await WaitUntil(async () => (await _db.GetAllAsync<AttachmentsTable>()).Count == 0);
                // The multipart item never reaches the API fake; the two posts arrive in queue
                // order, each labelled by the method recorded with it.
                Assert.Equal(new[] { "POST-HTTP arriveAtStop {\"stopID\":\"7\"}", "POST loadingUnloadingStart {\"stopID\":\"7\"}" }, _api.Calls);
                // The queued upload (EntityCode "7") is expected before the stored attachment
                // "L1".
                Assert.Equal(new[] { "7", "L1" }, _uploader.Uploads.Select(a => a.EntityCode));
                Assert.Empty(await _db.GetAllAsync<OfflineTransactionTable>());
            }
            finally
            {
                // Unsubscribing keeps later tests' connectivity changes from starting this
                // service's replay.
                service.UnSubscribeConnectivityChangedEvent();
            }
        }

        [Fact]
        public async Task BackgroundServiceStopsAtACallThatCouldNotBeSentAndKeepsTheRest()
        {
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            await Queue("http://api.test/driver/arriveAtStop", APIMethodType.PostDataObjectAndGetHTTPResnponseAsync, "{}");
            await Queue("http://api.test/stop/checkIn", APIMethodType.PostDataObjectAndGetHTTPResnponseAsync, "{}");
            await _db.InsertAsync(new AttachmentsTable { EntityCode = "L1" });
            // checkIn gets a null response, standing for a call that could not be sent.
            _api.Unreachable = "checkIn";

            new BackgroundService(_api, _db, _uploader, null).RunSyncToServerService();

            // arriveAtStop is sent and removed; the run then stops at checkIn, leaving one row.
            await WaitUntil(async () => (await _db.GetAllAsync<OfflineTransactionTable>()).Count == 1);
            // Gives the service time to go on wrongly to the attachments before the asserts look
            // for that.
            await Task.Delay(200);
            Assert.EndsWith("checkIn", (await _db.GetAllAsync<OfflineTransactionTable>()).Single().ApiUrl);
            Assert.Single(await _db.GetAllAsync<AttachmentsTable>());
            // Stopping at the unsent call means stored attachments are not uploaded in this run.
            Assert.Empty(_uploader.Uploads);
        }

        [Fact]
        public async Task NavigationServiceHandsTheParameterToNavigatedToAndPopTo()
        {
            var service = new NavigationService();
            var first = new RecordingViewModel();
            var firstParameter = new Dictionary<string, object> { { "LoadId", "L1" } };
            await service.PushAsync(new ContentPage { BindingContext = first }, firstParameter);
            // The second page gets a different parameter, so the assert can tell which parameter
            // PopTo received.
            await service.PushAsync(new ContentPage { BindingContext = new RecordingViewModel() }, "second");

            await service.PopAsync();

            Assert.Same(firstParameter, first.NavigatedWith);
            // After the pop, the first view model is expected to get the parameter it was first
            // pushed with, not "second".
            Assert.Same(firstParameter, first.PoppedToWith);
            // Leaves the navigation stack at its root for whatever runs next.
            await service.PopToRootAsync();
        }

        [Fact]
        public async Task PaginationServiceAsksTheTabsListFromPageOneThenThePageTheLastAnswerNamed()
        {
            var dataAccess = new RecordingEmployeeAssignments();
            var service = new PaginationService(dataAccess);
            // App.UserPersonaData is static, so it is saved here and restored in finally.
            var persona = App.UserPersonaData;
            App.UserPersonaData = new UserPersonaModel { EntityCode = "EMP001" };
            try
            {
                await service.GetFirstPage<EmployeeLoadsModel>(HomePageTabs.Planning);
                var next = await service.GetNextPage<EmployeeLoadsModel>(3, HomePageTabs.Execution);

                // The first page is asked for with index 1; the next page is asked for with the
                // index passed in (3), for the list that matches the tab.
                Assert.Equal(new[] { "planned EMP001 1", "execution EMP001 3" }, dataAccess.Calls);
                // The fake answers the requested index plus one, so 3 becomes 4; the test expects
                // the answer's PageIndex to be returned unchanged.
                Assert.Equal(4, next.PageIndex);
            }
            finally
            {
                App.UserPersonaData = persona;
            }
        }

        private Task<int> Queue(string url, APIMethodType method, string json)
        {
            // Rows are replayed in the order they were inserted, so the order of Queue calls sets
            // the expected call order.
            return _db.InsertAsync(new OfflineTransactionTable { ApiUrl = url, MethodType = method, JsonDataObject = json });
        }

        private static async Task WaitUntil(Func<Task<bool>> condition)
        {
            // Checks up to 100 times, 50 ms apart (about 5 s).
            for (var i = 0; i < 100 && !await condition(); i++)
            {
                await Task.Delay(50);
            }
            // A final check turns a timeout into an assertion failure instead of letting the test
            // continue.
            Assert.True(await condition());
        }

        private class RecordingEmployeeAssignments : IEmployeeHomePageDataAccess
        {
            public List<string> Calls { get; } = new List<string>();

            public Task<EmployeeLoadsModel> GetExecutionAssignments(string EmployeeCode, int pageIndex) => Answer("execution", EmployeeCode, pageIndex);

            public Task<EmployeeLoadsModel> GetPlannedAssigments(string EmployeeCode, int pageIndex) => Answer("planned", EmployeeCode, pageIndex);

            private Task<EmployeeLoadsModel> Answer(string list, string employeeCode, int pageIndex)
            {
                Calls.Add($"{list} {employeeCode} {pageIndex}");
                // Answers with the next page index so the paging service's hand-back can be
                // checked.
                return Task.FromResult(new EmployeeLoadsModel { PageIndex = pageIndex + 1 });
            }
        }

        private class RecordingViewModel : BaseViewModel
        {
            public object NavigatedWith { get; private set; }
            public object PoppedToWith { get; private set; }

            /// <summary>
            /// Stores whatever parameter arrives, null included, so the asserts can compare
            /// references.
            /// </summary>
            public override void NavigatedTo(object parameter = null) => NavigatedWith = parameter;

            public override void PopTo(object parameter = null) => PoppedToWith = parameter;
        }

        private class RecordingUploader : IEntityAttachmentService
        {
            public List<BaseEntityAttachmentModel> Uploads { get; } = new List<BaseEntityAttachmentModel>();

            public Task<bool> UploadEntityAttachments(List<BaseEntityAttachmentModel> AttachmentsList)
            {
                Uploads.AddRange(AttachmentsList);
                // Reports success for every batch, so uploads never stop a replay.
                return Task.FromResult(true);
            }

            /// <summary>
            /// Members the tests do not expect to use throw, so any unexpected use fails the test.
            /// </summary>
            public Task<List<AttachmentDocumentModel>> GetAttachmentsList(string entityId, string entityType) => throw new NotSupportedException();

            public Task DeleteSelectedAttachments(List<AttachmentDocumentModel> AttachmentsList) => throw new NotSupportedException();
        }

        /// <summary>Records each call as "verb route body"; a route named in Unreachable gets no answer.</summary>
        private class RecordingApi : IApiManager
        {
            public List<string> Calls { get; } = new List<string>();
            public string Unreachable { get; set; }

            private void Record(string verb, string url, object body) =>
                Calls.Add($"{verb} {url.Split('/').Last()} {(body as JToken)?.ToString(Newtonsoft.Json.Formatting.None)}");

            public Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url)
            {
                Record("POST", url, objectToPost);
                // The cast works only when TResult is HttpResponseMessage or a type it converts
                // to; any other TResult throws InvalidCastException.
                return Task.FromResult((TResult)(object)new HttpResponseMessage(HttpStatusCode.OK));
            }

            public Task<HttpResponseMessage> PostDataObjectAndGetHTTPResnponseAsync<TRequest>(TRequest objectToPost, string url)
            {
                // A matching route returns null without recording anything, so the call counts as
                // unsent.
                if (Unreachable != null && url.EndsWith(Unreachable))
                {
                    return Task.FromResult<HttpResponseMessage>(null);
                }
                Record("POST-HTTP", url, objectToPost);
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK));
            }

            public Task<TResult> GetDataObjectFromAPI<TResult>(string url) => throw new NotSupportedException();
            public Task<bool> PostMultiPartContentAsync<TResult>(MultipartFormDataContent objectToPost, string url) => throw new NotSupportedException();
            public Task<HttpResponseMessage> PostDataObjectAsync_ForLogin<TRequest, TResult>(TRequest objectToPost, string url) => throw new NotSupportedException();
            public Task<TRequest> DeleteDataObjectFromAPI<TRequest>(string url) => throw new NotSupportedException();
            public Task<TResult> PutDataObjectAsync<TRequest, TResult>(TRequest objectToPut, string url) => throw new NotSupportedException();
            public Task<byte[]> GetImageByteArrayUsingPostRequest<TRequest>(TRequest objectToPost, string url) => throw new NotSupportedException();
            public Task<byte[]> GetFileByteArrayFromAPI(string url) => throw new NotSupportedException();
            /// <summary>
            /// Handlers are dropped, so this event is never raised.
            /// </summary>
            public event EventHandler<ApiExceptionEventArgs> APIExceptionOccurred { add { } remove { } }
            public Task<TResult> PostDataObjectAsync<TRequest, TResult>(TRequest objectToPost, string url, Dictionary<string, string> headers) => throw new NotSupportedException();
            public void SetApiTimeout() { }
            /// <summary>
            /// The retry count is ignored; each fake call answers at once.
            /// </summary>
            public void SetRetryCount(int retryCount) { }
            public Task<bool> GenerateNewAccessToken() => throw new NotSupportedException();
        }
    }
}
