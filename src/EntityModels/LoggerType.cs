namespace EntityModels
{
    /// <summary>
    /// Logger type codes; every repository writes type 1.
    /// </summary>
    public enum LoggerType
    {
        Informational = 1,
        Info = 1
    }
}
