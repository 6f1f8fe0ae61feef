namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Whether a VI parameter is passed to the VI or read back from it.
    /// </summary>
    public enum VIParameterDirection
    {
        In,
        Out
    }
}
