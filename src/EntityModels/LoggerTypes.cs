namespace EntityModels
{
    /// <summary>
    /// Logger type codes under the course repository's name; every repository writes type 1.
    /// </summary>
    public enum LoggerTypes
    {
        Application = 1
    }
}
