// Stand-in for the vault client library (EdmLib names): a vault is a folder. Vaults live under the
// folder named by the environment variable EDM_VAULTS (default ~/Vaults), one subfolder per vault
// name. File variables come from "<vault>/.edm/variables.tsv" (lines: relative path, variable,
// value, tab-separated); a file written into the vault adds the values of its properties that the
// data card "<vault>/.edm/cards.tsv" (lines: variable, file property) names to that list. Serial
// number generators come from "<vault>/.edm/serials.tsv" (lines: name, last number, digits). Only
// the members the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace EdmLib
{
    public interface IEdmFolder5
    {
        int ID { get; }
        string LocalPath { get; }
    }

    public interface IEdmSearchResult5
    {
        string Path { get; }
        string Name { get; }
    }

    public interface IEdmSearch5
    {
        bool FindFiles { get; set; }
        bool FindFolders { get; set; }
        bool Recursive { get; set; }
        string FileName { get; set; }
        int StartFolderID { get; set; }
        void AddVariable(ref object bsVariableName, ref object poValue);
        IEdmSearchResult5 GetFirstResult();
        IEdmSearchResult5 GetNextResult();
    }

    public interface IEdmVault5
    {
        string RootFolderPath { get; }
        bool IsLoggedIn { get; }
        void LoginAuto(string bsVaultName, int lParentWnd);
        IEdmSearch5 CreateSearch();
        IEdmFolder5 GetFolderFromPath(string bsFolderPath);
    }

    public interface IEdmVault7 : IEdmVault5 { }

    public interface IEdmSerNoGen6
    {
        string GenerateSerNo(string bsSerNoName, int lFileID, string bsFileVarName, int lFolderID, int lDocumentID, int lVariableID, int lConfigurationID);
    }

    public class EdmVault5 : IEdmVault7, IEdmSerNoGen6
    {
        private readonly List<string> _folderIds = new List<string>();

        public string RootFolderPath { get; private set; }
        public bool IsLoggedIn => RootFolderPath != null;

        internal static string VaultsFolder =>
            Environment.GetEnvironmentVariable("EDM_VAULTS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Vaults");

        /// <summary>Logs in to the vault folder of this name; a missing vault throws as a failed login.</summary>
        public void LoginAuto(string bsVaultName, int lParentWnd)
        {
            string root = Path.Combine(VaultsFolder, bsVaultName);
            if (!Directory.Exists(root)) throw new COMException("Vault not found: " + bsVaultName);
            RootFolderPath = Path.GetFullPath(root);
        }

        public IEdmSearch5 CreateSearch()
        {
            if (!IsLoggedIn) throw new COMException("Not logged in.");
            return new EdmSearch(this);
        }

        /// <summary>The vault folder at this path, or null when the path is outside the vault or missing.</summary>
        public IEdmFolder5 GetFolderFromPath(string bsFolderPath)
        {
            string full = Path.GetFullPath(bsFolderPath).TrimEnd(Path.DirectorySeparatorChar);
            if (!IsLoggedIn || !Directory.Exists(full) || !(full + Path.DirectorySeparatorChar).StartsWith(RootFolderPath + Path.DirectorySeparatorChar)) return null;
            int id = _folderIds.IndexOf(full);
            if (id < 0) { _folderIds.Add(full); id = _folderIds.Count - 1; }
            return new EdmFolder(id + 1, full);
        }

        internal string FolderPath(int id) => id >= 1 && id <= _folderIds.Count ? _folderIds[id - 1] : RootFolderPath;

        /// <summary>
        /// The variables of each file, read from the vault's variables list. The files written since
        /// the list add their carded properties to it, and the list is written again.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> ReadVariables()
        {
            var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            string file = Path.Combine(RootFolderPath, ".edm", "variables.tsv");
            foreach (string line in (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l => l.Length > 0))
            {
                string[] cells = line.Split('\t');
                if (cells.Length < 3) continue;
                Variables(result, Path.GetFullPath(Path.Combine(RootFolderPath, cells[0])))[cells[1]] = cells[2];
            }
            string cards = Path.Combine(RootFolderPath, ".edm", "cards.tsv");
            if (!File.Exists(cards)) return result;
            DateTime listed = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            bool added = false;
            foreach (string path in Directory.GetFiles(RootFolderPath, "*", SearchOption.AllDirectories)
                .Where(p => !p.Contains(Path.DirectorySeparatorChar + ".edm") && File.GetLastWriteTimeUtc(p) > listed))
            {
                Dictionary<string, string> properties = Properties(path);
                foreach (string[] card in File.ReadAllLines(cards).Select(l => l.Split('\t')).Where(c => c.Length > 1 && properties.ContainsKey(c[1])))
                {
                    Variables(result, path)[card[0]] = properties[card[1]];
                    added = true;
                }
            }
            if (added)
                File.WriteAllLines(file, result.SelectMany(f => f.Value.Select(v => f.Key.Substring(RootFolderPath.Length + 1).Replace('\\', '/') + "\t" + v.Key + "\t" + v.Value)));
            return result;
        }

        private static Dictionary<string, string> Variables(Dictionary<string, Dictionary<string, string>> files, string path)
        {
            if (!files.TryGetValue(path, out var variables)) files[path] = variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            return variables;
        }

        /// <summary>The custom properties of a model file (its "property" elements); none for other files.</summary>
        private static Dictionary<string, string> Properties(string path)
        {
            var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (XElement p in XDocument.Load(path).Root.Elements("property"))
                    properties[(string)p.Attribute("name")] = (string)p.Attribute("value") ?? "";
            }
            catch (System.Xml.XmlException)
            {
            }
            return properties;
        }

        /// <summary>Draws the next number of the named generator and writes it back.</summary>
        public string GenerateSerNo(string bsSerNoName, int lFileID, string bsFileVarName, int lFolderID, int lDocumentID, int lVariableID, int lConfigurationID)
        {
            string file = Path.Combine(RootFolderPath ?? "", ".edm", "serials.tsv");
            List<string> lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
            for (int i = 0; i < lines.Count; i++)
            {
                string[] cells = lines[i].Split('\t');
                if (cells[0] != bsSerNoName) continue;
                long next = long.Parse(cells[1]) + 1;
                int digits = cells.Length > 2 ? int.Parse(cells[2]) : 6;
                lines[i] = cells[0] + "\t" + next + "\t" + digits;
                File.WriteAllLines(file, lines);
                return next.ToString().PadLeft(digits, '0');
            }
            throw new COMException("Unknown serial number generator: " + bsSerNoName);
        }
    }

    internal class EdmFolder : IEdmFolder5
    {
        public EdmFolder(int id, string path) { ID = id; LocalPath = path; }
        public int ID { get; }
        public string LocalPath { get; }
    }

    internal class EdmSearchResult : IEdmSearchResult5
    {
        public EdmSearchResult(string path) { Path = path; }
        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path);
    }

    internal class EdmSearch : IEdmSearch5
    {
        private readonly EdmVault5 _vault;
        private readonly Dictionary<string, string> _variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<string> _results = new List<string>();
        private int _next;

        public EdmSearch(EdmVault5 vault) { _vault = vault; }

        public bool FindFiles { get; set; } = true;
        public bool FindFolders { get; set; }
        public bool Recursive { get; set; } = true;
        public string FileName { get; set; }
        public int StartFolderID { get; set; }

        public void AddVariable(ref object bsVariableName, ref object poValue)
        {
            _variables[Convert.ToString(bsVariableName)] = Convert.ToString(poValue);
        }

        /// <summary>Files (and folders) under the start folder whose name fits FileName ("*" and "%" match any text) and whose variables hold the added values.</summary>
        public IEdmSearchResult5 GetFirstResult()
        {
            string start = _vault.FolderPath(StartFolderID);
            SearchOption option = Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var entries = new List<string>();
            if (FindFiles) entries.AddRange(Directory.GetFiles(start, "*", option));
            if (FindFolders) entries.AddRange(Directory.GetDirectories(start, "*", option));
            Regex name = string.IsNullOrEmpty(FileName) ? null
                : new Regex("^" + Regex.Escape(FileName).Replace("\\*", ".*").Replace("%", ".*") + "$", RegexOptions.IgnoreCase);
            Dictionary<string, Dictionary<string, string>> variables = _vault.ReadVariables();
            _results = entries
                .Where(p => !p.Contains(Path.DirectorySeparatorChar + ".edm"))
                .Where(p => name == null || name.IsMatch(Path.GetFileName(p)))
                .Where(p => _variables.All(v => variables.TryGetValue(p, out var vars) && vars.TryGetValue(v.Key, out string value) && string.Equals(value, v.Value, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(p => p, StringComparer.Ordinal)
                .ToList();
            _next = 0;
            return GetNextResult();
        }

        public IEdmSearchResult5 GetNextResult() => _next < _results.Count ? new EdmSearchResult(_results[_next++]) : null;
    }
}
