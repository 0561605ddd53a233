namespace EntityModels
{
    /// <summary>
    /// Record status codes; 1 is active.
    /// </summary>
    public enum EntityStatus
    {
        Active = 1
    }
}
