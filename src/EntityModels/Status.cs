namespace EntityModels
{
    /// <summary>
    /// Record status codes under the sub-account repository's name; 1 is active.
    /// </summary>
    public enum Status
    {
        Active = 1
    }
}
