// Stand-in for the support VIs of the packed library: each routine works on the caller's files
// with the JSON contracts that the plug-in's wrappers send and read.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using NationalInstruments.TestStand.InterProcessCommunication.Common;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;
using Newtonsoft.Json.Linq;

namespace LabVIEW
{
    internal static class SupportRoutines
    {
        internal static string Run(Application application, string viName, string input)
        {
            var data = JObject.Parse(input);
            switch (viName)
            {
                case "SetObnenoMode.vi":
                    application.ObnenoMode = true;
                    return "{}";
                case "ResetAbortDistribution.vi":
                    application.AbortRequested = false;
                    return "{}";
                case "AbortDistribution.vi":
                    application.AbortRequested = true;
                    return "{}";
                case "GetDependenciesOfProject.vi":
                    return GetDependenciesOfProject((string)data["ProjectPath"]);
                case "GetLVVersionsOfVIs.vi":
                    return GetLVVersionsOfVIs(application, (JArray)data["VIPaths"]);
                case "AnalyzeDistribution.vi":
                    return AnalyzeDistribution(data);
                case "StageDistribution.vi":
                    return StageDistribution(application, data);
                case "UpdateBuildSpecificationOutputPath.vi":
                    return UpdateBuildSpecificationOutputPath(data);
                default:
                    throw new NotSupportedException($"The stand-in has no routine for {viName}.");
            }
        }

        private static string GetDependenciesOfProject(string projectPath)
        {
            var projectFolder = Path.GetDirectoryName(Path.GetFullPath(projectPath));
            var items = XDocument.Load(projectPath).Descendants("Item")
                .Where(item => (string)item.Attribute("Type") == "VI" || (string)item.Attribute("Type") == "LVClass")
                .ToList();
            return new JObject
            {
                ["VIPathsInProject"] = new JArray(items.Select(item =>
                    string.Join("/", item.AncestorsAndSelf("Item").Reverse().Select(i => (string)i.Attribute("Name"))))),
                ["VISourcePaths"] = new JArray(items.Select(item =>
                    Path.GetFullPath(Path.Combine(projectFolder, (string)item.Attribute("URL")))))
            }.ToString();
        }

        private static string GetLVVersionsOfVIs(Application application, JArray viPaths)
        {
            var versionInfo = new JArray();
            if (viPaths.Count > 0)
            {
                versionInfo.Add(new JObject
                {
                    ["Version"] = 2000 + int.Parse(Regex.Match(application.Version, @"^\d+").Value),
                    ["Bitness"] = application.Version.Contains("(64-bit)") ? 64 : 32,
                    ["VIPaths"] = viPaths
                });
            }
            return new JObject { ["VersionInfo"] = versionInfo }.ToString();
        }

        private static string AnalyzeDistribution(JObject data)
        {
            var files = data["LVProjects"].SelectMany(project => project["ProjectItems"]).Concat(data["LooseVIs"]);
            var messages = files.Select(file => (string)file["SourcePath"])
                .Where(path => !File.Exists(path))
                .Select(path => $"{path} is missing and cannot be distributed.");
            return new JObject { ["AnalysisErrorsAndWarnings"] = new JArray(messages) }.ToString();
        }

        /// <summary>
        /// Copies the projects, their items and the loose VIs under the image directory, logging each
        /// copy over the log channel, and sets each file's DestinationRelativePath.
        /// </summary>
        private static string StageDistribution(Application application, JObject data)
        {
            var options = data["BuildOptions"];
            var imageDirectory = (string)options["ImageDirectory"];
            var generatedFilesByProject = new JArray();
            using (var factory = new ChannelFactory<ILabviewLogMessageHandler>(
                       LabviewLogHandlerConstants.GetBinding(), LabviewLogHandlerConstants.ServicePipeAddress))
            {
                var log = factory.CreateChannel();
                foreach (JObject project in data["LVProjects"])
                {
                    var projectPath = (string)project["SourcePath"];
                    Stage(application, log, project, Path.GetFileName(projectPath), imageDirectory);
                    var projectFolder = new Uri(Path.GetDirectoryName(projectPath) + Path.DirectorySeparatorChar);
                    var pathTransforms = new JArray();
                    foreach (JObject item in project["ProjectItems"])
                    {
                        var sourcePath = (string)item["SourcePath"];
                        var relativePath = Uri.UnescapeDataString(projectFolder.MakeRelativeUri(new Uri(sourcePath)).ToString());
                        var newPath = Stage(application, log, item, relativePath, imageDirectory);
                        pathTransforms.Add(new JObject { ["OriginalPath"] = sourcePath, ["NewPath"] = newPath });
                    }
                    generatedFilesByProject.Add(new JObject { ["ProjectPath"] = projectPath, ["PathTransforms"] = pathTransforms });
                }
                foreach (JObject looseVI in data["LooseVIs"])
                {
                    var relativePath = Path.Combine((string)options["ViDirectory"], Path.GetFileName((string)looseVI["SourcePath"]));
                    Stage(application, log, looseVI, relativePath, imageDirectory);
                }
            }
            return new JObject
            {
                ["LVProjects"] = data["LVProjects"],
                ["LooseVIs"] = data["LooseVIs"],
                ["GeneratedFilesByProject"] = generatedFilesByProject,
                ["DependentPackageNames"] = new JArray()
            }.ToString();
        }

        private static string Stage(Application application, ILabviewLogMessageHandler log, JObject file,
            string relativePath, string imageDirectory)
        {
            if (application.AbortRequested)
            {
                throw new OperationCanceledException("Staging was aborted.");
            }
            var sourcePath = (string)file["SourcePath"];
            var destination = Path.Combine(imageDirectory, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            File.Copy(sourcePath, destination, true);
            file["DestinationRelativePath"] = relativePath;
            log.LogMessage(LogLevel.Information, 0, $"Copied {sourcePath} to {destination}", null);
            return destination;
        }

        private static string UpdateBuildSpecificationOutputPath(JObject data)
        {
            var projectPath = (string)data["LVProjectAbsolutePath"];
            var name = (string)data["BuildSpecificationName"];
            var document = XDocument.Load(projectPath);
            var specification = document.Descendants("Item")
                .Where(item => (string)item.Attribute("Type") == "Build")
                .SelectMany(build => build.Elements("Item"))
                .FirstOrDefault(item => (string)item.Attribute("Name") == name)
                ?? throw new InvalidOperationException($"The build specification {name} is not in {projectPath}.");
            var property = specification.Elements("Property").FirstOrDefault(p => (string)p.Attribute("Name") == "Bld_localDestDir");
            if (property == null)
            {
                property = new XElement("Property", new XAttribute("Name", "Bld_localDestDir"));
                specification.Add(property);
            }
            property.Value = (string)data["UpdatedPplDestinationPath"];
            document.Save(projectPath);
            return "{}";
        }
    }
}
