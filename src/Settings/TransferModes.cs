namespace TorraNia.Settings
{
    /// <summary>
    /// How the print driver hands a printed document to the client (registry value "Transfer Mode").
    /// </summary>
    enum TransferModes
    {
        ThroughCommandLine
    }
}
