namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Finds the support packed library for an LV version year.
    /// </summary>
    public interface IObnenoSupportLocator
    {
        string GetObnenoSupportPath(int labVIEWVersionYear);
    }
}
