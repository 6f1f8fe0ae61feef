namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The bitness of the running LV application.
    /// </summary>
    public enum LVAppBitness
    {
        Bitness32 = 32,
        Bitness64 = 64
    }
}
