namespace TransApp.Base.Enums
{
    /// <summary>
    /// The personas as the UserType values that Config.UserType holds.
    /// </summary>
    public static class UserPersonas
    {
        public const UserType Carrier = UserType.Carrier;
    }
}
