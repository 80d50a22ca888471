namespace TransApp.Model
{
    /// <summary>
    /// The driver's profile as the user API sends and takes it (lowercase JSON names).
    /// </summary>
    public class UserProfileModel
    {
        public string userId { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string priTelPhn { get; set; }
        public string tractorNumber { get; set; }
        public string tractorLicenseNumber { get; set; }
        public string dotIdn { get; set; }
    }
}
