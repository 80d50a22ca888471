/*
 * Login failure kinds, from Invalid_Credentials = 0 to Server_Down = 2.
 */
namespace TransApp.Base.Enums
{
	public enum LoginErrorMessage
	{
		Invalid_Credentials,
		Refresh_Token_Expired,
		Server_Down
	}
}
