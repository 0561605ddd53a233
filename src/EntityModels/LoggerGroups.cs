namespace EntityModels
{
    /// <summary>
    /// Logger group codes under the course repository's names: 1 success, 2 error, 3 not found.
    /// </summary>
    public enum LoggerGroups
    {
        TransactionLog = 1,
        ErrorLog = 2,
        UpdateLog = 3
    }
}
