namespace PortKnocking
{
    /// <summary>
    /// Level ranging from Error, Warning to Info and Verbose.
    /// </summary>
    public enum LoggerLevel
    {
        Off, Error, Warning, Info, Verbose
    }

    /// <summary>
    /// Options for logging: Time, Method, Level and/or CallStack
    /// </summary>
    public enum LoggerOptions
    {
        None = 0,
        Time = 0x1,
        Method = 0x2,
        Level = 0x4,
        CallStack = 0x8
    }
}
