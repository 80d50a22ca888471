/*
 * Fetches the language pack for langId from the langpack route. The id is escaped as one path
 * segment, e.g. "en US" becomes langpack/en%20US, and null becomes empty, which leaves langpack/.
 */
using System;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.Model.LangPack;

namespace BrariNor.Xamarin.Core.ApiService.ClientApis.LangApi
{
    public interface ILangApi
    {
        Task<LangPackResponseModel> GetLangPack(string langId);
    }

    public class LangApi : ILangApi
    {
        private readonly RestClient _client;

        public LangApi(RestClient client)
        {
            _client = client;
        }

        public Task<LangPackResponseModel> GetLangPack(string langId)
        {
            return _client.GetAsync<LangPackResponseModel>(RestClient.Url("langpack/" + Uri.EscapeDataString(langId ?? string.Empty)));
        }
    }
}
