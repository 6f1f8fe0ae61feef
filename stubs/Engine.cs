// Stand-in for the host engine's API: only the members that the plug-in calls, over System.IO.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IFileSystemAccessor
    {
        bool FileExists(string path);
    }

    public class FileSystemAccessor : IFileSystemAccessor
    {
        public bool FileExists(string path) => File.Exists(path);
    }

    public interface ILogger
    {
        void LogInformation(string message);
    }

    public static class NiLongPath
    {
        public static string GetFileName(string path) => Path.GetFileName(path);

        public static string GetExtension(string path) => Path.GetExtension(path);

        public static string Combine(string path1, string path2) => Path.Combine(path1, path2);
    }

    public static class NiLongPathFile
    {
        public static bool Exists(string path) => File.Exists(path);
    }

    public sealed class MessageMetadata
    {
        public static readonly MessageMetadata FileNotFound = new MessageMetadata("The file {0} was not found.");

        public static readonly MessageMetadata UnableToLoadLabVIEW =
            new MessageMetadata("Unable to load the LV support library.");

        /// <summary>
        /// A format text; FormatUserText fills its placeholders.
        /// </summary>
        public string Message { get; }

        private MessageMetadata(string message)
        {
            Message = message;
        }
    }

    [Serializable]
    public class DetailedException : Exception
    {
        public DetailedException(MessageMetadata metadata) : base(metadata.Message)
        {
        }
    }

    [Serializable]
    public class HandledException : Exception
    {
        public HandledException(string message) : base(message)
        {
        }
    }

    public static class StringExtensions
    {
        public static string FormatUserText(this string format, params object[] args) =>
            string.Format(CultureInfo.CurrentCulture, format, args);

        public static bool PathEquals(this string path, string otherPath) =>
            string.Equals(path, otherPath, StringComparison.OrdinalIgnoreCase);

        public static bool OrdinalEquals(this string text, string otherText, bool ignoreCase) =>
            string.Equals(text, otherText, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }
}

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public interface ISourceItem
    {
    }

    public interface IConfigurationOption
    {
    }

    public interface IDistributionFileItem
    {
        string SourceAbsolutePath { get; }

        ISourceItem SourceItem { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }
    }
}
