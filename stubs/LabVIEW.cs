// Stand-in for the LV application: no real VI runs. A packed library is a text file listing the
// paths it exports, one a line, and calling a VI runs the routine in SupportRoutines named by the
// VI's file name on its JSON input.
using System;
using System.IO;
using System.Linq;

namespace LabVIEW
{
    public class Application
    {
        /// <summary>
        /// Set by AbortDistribution.vi, cleared by ResetAbortDistribution.vi; read by staging on
        /// other threads.
        /// </summary>
        internal volatile bool AbortRequested;

        internal bool ObnenoMode;

        public string Version { get; } = Environment.GetEnvironmentVariable("LABVIEW_VERSION") ?? "20.0.1f1 (64-bit)";

        public string ApplicationDirectory => Path.GetDirectoryName(typeof(Application).Assembly.Location);

        public bool BackwardCompatibleLoadEnabled { get; set; }

        public string[] GetPackedLibraryExports(string libraryPath)
        {
            return File.ReadAllLines(libraryPath).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        }

        /// <summary>
        /// Opens a VI that a packed library on its path exports; anything else throws.
        /// </summary>
        public VirtualInstrument GetVIReference(string viPath)
        {
            for (var library = Path.GetDirectoryName(viPath); !string.IsNullOrEmpty(library); library = Path.GetDirectoryName(library))
            {
                if (File.Exists(library))
                {
                    if (GetPackedLibraryExports(library).Contains(viPath.Substring(library.Length + 1)))
                    {
                        return new VirtualInstrument(this, viPath);
                    }
                    break;
                }
            }
            throw new FileNotFoundException($"No packed library exports {viPath}.", viPath);
        }
    }

    public class VirtualInstrument
    {
        private readonly Application _application;
        private readonly string _path;
        private bool _closed;

        internal VirtualInstrument(Application application, string path)
        {
            _application = application;
            _path = path;
        }

        /// <summary>
        /// Reads SerializedInputData and fills SerializedOutputData, ErrorCode (43 when the routine
        /// was aborted) and Exception. No front panel is shown by this stand-in.
        /// </summary>
        public void Call(ref object paramNames, ref object paramValues, bool openFrontPanel)
        {
            if (_closed)
            {
                throw new InvalidOperationException($"{_path} is closed.");
            }
            var names = (object[])paramNames;
            var values = (object[])paramValues;
            string output = string.Empty, exception = string.Empty;
            var errorCode = 0;
            try
            {
                output = SupportRoutines.Run(_application, Path.GetFileName(_path),
                    (string)values[Array.IndexOf(names, "SerializedInputData")]);
            }
            catch (OperationCanceledException e)
            {
                errorCode = 43;
                exception = e.Message;
            }
            catch (Exception e)
            {
                errorCode = 1;
                exception = e.Message;
            }
            values[Array.IndexOf(names, "SerializedOutputData")] = output;
            values[Array.IndexOf(names, "ErrorCode")] = errorCode;
            values[Array.IndexOf(names, "Exception")] = exception;
        }

        public void Close()
        {
            _closed = true;
        }
    }
}
