namespace TransApp.Base.Enums
{
    /// <summary>
    /// A stop's dock commitment status; the server sends the name with spaces for underscores.
    /// </summary>
    public enum DockCommitmentOptions
    {
        Not_Applicable,
        Required_and_not_Computed,
        Computed
    }
}
