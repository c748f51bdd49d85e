using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using SldWorksHost;
using TalteVan.Configuration;
using TalteVan.MacroSheet;

namespace TalteVan.Tests
{
    /// <summary>
    /// A host stand-in with a copy of the sample model, the add-in state set up on it, and the log captured.
    /// The machine's settings files are put back as they were on Dispose.
    /// </summary>
    internal sealed class TestHost : IDisposable
    {
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "TalteVanTests", Guid.NewGuid().ToString("N"));
        internal readonly HostApp App = new HostApp();
        internal readonly MemoryTarget Log = new MemoryTarget { Name = "test", Layout = "${level}|${message}" };
        private readonly Dictionary<string, byte[]> _settings = new Dictionary<string, byte[]>();

        internal TestHost(string document)
        {
            Directory.CreateDirectory(Folder);
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample");
            foreach (string file in Directory.GetFiles(sample))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            App.Open(Path.Combine(Folder, document));
            MacroSheetMain.GetInstance().Initialize(App);
            foreach (string file in Directory.GetFiles(AppConfig.ProgramDataPath, "*.config"))
                _settings[file] = File.ReadAllBytes(file);
            var config = new LoggingConfiguration();
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, Log);
            LogManager.Configuration = config;
        }

        internal Doc Active => App.Active;

        internal Doc Doc(string file) => App.OpenDoc(Path.Combine(Folder, file));

        internal Dim Dimension(Doc doc, string name) => (Dim)doc.Parameter(name);

        internal Feat Feature(Doc doc, string name) => doc.AllFeatures.First(f => f.Name == name);

        internal Comp Component(string name) => Active.AllComponents.First(c => c.Name2 == name);

        public void Dispose()
        {
            LogManager.Configuration = null;
            foreach (KeyValuePair<string, byte[]> file in _settings)
                File.WriteAllBytes(file.Key, file.Value);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
