using System;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// One opened VI; Dispose closes it.
    /// </summary>
    public sealed class VI : IDisposable
    {
        private readonly LabVIEW.VirtualInstrument _vi;

        internal VI(LabVIEW.VirtualInstrument vi)
        {
            _vi = vi;
        }

        /// <summary>
        /// Passes the parameters by name and writes the values the VI returns back into them.
        /// </summary>
        public void Call(ref VIParameters parameters, bool openFrontPanel)
        {
            parameters.GetNamesAndValues(out object names, out object values);
            _vi.Call(ref names, ref values, openFrontPanel);
            parameters.SetValues(values);
        }

        public void Dispose()
        {
            _vi.Close();
        }
    }
}
