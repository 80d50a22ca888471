/*
 * Each of the four values matches the name of an IApiManager method.
 */
namespace TransApp.Base.Enums
{
	public enum APIMethodType
	{
		PostDataObjectAsync,
		PostDataObjectAndGetHTTPResnponseAsync,
		GetDataObjectFromAPI,
		PostMultiPartContentAsync,
	}
}
