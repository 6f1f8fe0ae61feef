/*
 * Collects labelled durations: Restart starts timing a step, and Add stops the stopwatch and
 * records the label together with the elapsed seconds. Add does not restart the stopwatch, so each
 * step needs its own Restart first.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public sealed class TimingDetailsContainer
    {
        /// <summary>
        /// Measured in seconds; a step of 0.01 s or less is dropped, e.g. 0.008 s adds nothing
        /// while 0.02 s adds an entry.
        /// </summary>
        private const double MinimumTimeSpan = .01;

        private readonly Stopwatch _stopwatch = new Stopwatch();

        private readonly IList<string[]> _initializationDetails = new List<string[]>();


        public void Restart()
        {
            _stopwatch.Restart();
        }

        public void Add(string text)
        {
            _stopwatch.Stop();
            if (_stopwatch.Elapsed.TotalSeconds > MinimumTimeSpan)
            {
                // Formats the total seconds and hundredths with an invariant culture, for example
                // 2.5 s becomes "2.50" and 65 s becomes "65.00".
                var time = _stopwatch.Elapsed.TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture);
                var suffix = "{0} s".FormatUserText(time);
                _initializationDetails.Add(new[]
                {
                    text, suffix
                });
            }
        }

        public void Clear()
        {
            _initializationDetails.Clear();
        }

        /// <summary>
        /// Returns the live list, so later Add or Clear calls show through earlier reads.
        /// </summary>
        public IEnumerable<IEnumerable<string>> Details => _initializationDetails;
    }
}
