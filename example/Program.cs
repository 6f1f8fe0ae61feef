/*
 * Runs the plug-in's jobs end to end on one LV project from the command line. It opens a session,
 * prints the application's version details, lists the project's VIs and reads their saved
 * versions. It then analyzes and stages the distribution into the image directory, printing errors
 * and path transforms along the way. Exit code 2 means wrong usage, 1 means the listing failed or
 * an exception was thrown, and 0 means the run finished. The using block disposes the session,
 * even on the early return.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;

namespace Example
{
    /// <summary>
    /// Does the host engine's part: constructs the plug-in and runs its jobs on one project.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Writes every log line to standard output; the session receives it at construction.
        /// </summary>
        private sealed class ConsoleLogger : ILogger
        {
            public void LogInformation(string message) => Console.WriteLine(message);
        }

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: mono Example.exe <project.lvproj> <image directory>");
                return 2;
            }

            var projectPath = Path.GetFullPath(args[0]);
            var options = new BuildOptions(Path.GetFullPath(args[1]), string.Empty);
            try
            {
                using (var session = new LVDistributionInterface(new FileSystemAccessor(), new ConsoleLogger()))
                {
                    Console.WriteLine($"LV {session.LabVIEWVersionString}: year {session.LabVIEWVersionYear}, " +
                                      $"{session.Bitness}, directory {session.LabVIEWDirectory}");

                    // Only a failed listing stops the run. Errors from version reading, analysis
                    // and staging are printed, and the program still returns 0.
                    if (!session.GetVIsInProject(projectPath, out var files, out var errors))
                    {
                        errors.ForEach(Console.Error.WriteLine);
                        return 1;
                    }
                    Console.WriteLine("VIs in the project:");
                    files.ForEach(file => Console.WriteLine($"  {file.PathInProject} ({file.CallType}): {file.SourcePath}"));

                    // The LVCodeFile list is cast to its base LVFile to fit the parameter type,
                    // and the bool result is ignored.
                    session.GetLVVersionForFiles(files.Cast<LVFile>().ToList(), out var versionInfo, out errors);
                    errors.ForEach(Console.WriteLine);
                    versionInfo.ForEach(info =>
                        Console.WriteLine($"Version {info.Version} ({info.Bitness}): {string.Join(", ", info.VIPaths)}"));

                    // The project is rebuilt from the files just listed, and the loose VI array is
                    // empty, so only project items reach analysis and staging.
                    var projects = new[] { new LVProject(projectPath, string.Empty, files.ToArray()) };
                    var looseVIs = new LVCodeFile[0];
                    session.AnalyzeDistribution(projects, looseVIs, options, out errors);
                    Console.WriteLine($"Analysis: {errors.Count} message(s)");
                    errors.ForEach(error => Console.WriteLine($"  {error}"));

                    // The handler is attached only now, so messages raised during the earlier
                    // calls never reach it.
                    session.MessageLogged += (sender, e) => Console.WriteLine($"Logged: {e.Message}");
                    // The dependent package names output is discarded.
                    session.StageDistribution(projects, looseVIs, new TopLevelItemPath[0], options,
                        CancellationToken.None, out var pathTransformsByProject, out _, out errors);
                    errors.ForEach(Console.WriteLine);
                    foreach (var project in pathTransformsByProject)
                    {
                        Console.WriteLine($"Staged {project.Key}:");
                        foreach (var transform in project.Value)
                        {
                            Console.WriteLine($"  {transform.OriginalPath} -> {transform.NewPath}");
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
