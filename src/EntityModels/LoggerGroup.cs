namespace EntityModels
{
    /// <summary>
    /// Logger group codes: 1 success, 2 error, 3 not found.
    /// </summary>
    public enum LoggerGroup
    {
        Successful = 1,
        Success = 1,
        Failure = 2,
        DbError = 2,
        Warning = 3,
        NotFound = 3
    }
}
