namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The bitness a VI was saved in, read from the version VI's JSON reply as a number.
    /// </summary>
    public enum LVBitness
    {
        Bitness32 = 32,
        Bitness64 = 64
    }
}
