// Stand-in for the CAD host: a plain document model behind the interop names in Interop.cs.
// A document is a small XML file (<part> or <assembly>) with configurations, custom properties,
// features, folders, sketches with dimensions, and (assemblies) components that name other
// document files. Nothing is rendered; the host keeps the selection and applies the edits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SldWorksHost
{
    /// <summary>
    /// One object serves as the document and as its extension, selection, configuration and feature
    /// managers, so the properties that return those managers give this object; SolidWorks uses a
    /// separate object for each.
    /// </summary>
    public class Doc : ModelDoc2, AssemblyDoc, PartDoc, ModelDocExtension, SelectionMgr, ConfigurationManager, FeatureManager
    {
        internal readonly HostApp App;
        internal string PathName;
        internal swDocumentTypes_e DocType;
        internal readonly List<Config> Configurations = new List<Config>();
        internal Config Active;
        internal readonly List<Feat> Features = new List<Feat>();
        internal readonly List<Comp> Components = new List<Comp>();
        internal readonly PropMan Properties = new PropMan();
        internal readonly List<Sel> Selection = new List<Sel>();
        internal readonly Dictionary<string, byte[]> Storages = new Dictionary<string, byte[]>();
        internal bool Dirty;
        internal readonly List<string> Log = new List<string>();

        internal class Sel { public object Obj; public swSelectType_e Type; public Comp Component; public int Mark; }

        internal Doc(HostApp app, string path)
        {
            App = app;
            PathName = Path.GetFullPath(path);
            XElement root = XDocument.Load(PathName).Root;
            DocType = root.Name.LocalName == "assembly" ? swDocumentTypes_e.swDocASSEMBLY : swDocumentTypes_e.swDocPART;
            foreach (XElement c in root.Elements("configuration"))
                Configurations.Add(new Config(this, (string)c.Attribute("name")));
            if (Configurations.Count == 0) Configurations.Add(new Config(this, "Default"));
            Active = Configurations.FirstOrDefault(c => c.Name == (string)root.Attribute("active")) ?? Configurations[0];
            foreach (XElement p in root.Elements("property"))
                Properties.Values[(string)p.Attribute("name")] = (string)p.Attribute("value") ?? "";
            foreach (XElement f in root.Elements().Where(e => e.Name != "configuration" && e.Name != "property" && e.Name != "component"))
                Features.Add(new Feat(this, f));
            foreach (XElement c in root.Elements("component"))
                Components.Add(new Comp(this, c));
        }

        /// <summary>The document as XML again, for Save and SaveAs.</summary>
        internal XElement ToXml()
        {
            var root = new XElement(DocType == swDocumentTypes_e.swDocASSEMBLY ? "assembly" : "part", new XAttribute("active", Active.Name));
            root.Add(Configurations.Select(c => new XElement("configuration", new XAttribute("name", c.Name))));
            root.Add(Properties.Values.Select(p => new XElement("property", new XAttribute("name", p.Key), new XAttribute("value", p.Value))));
            root.Add(Features.Select(f => f.ToXml()));
            root.Add(Components.Select(c => c.ToXml(Path.GetDirectoryName(PathName))));
            return root;
        }

        public string Title => Path.GetFileNameWithoutExtension(PathName);

        internal IEnumerable<Feat> AllFeatures => Features.SelectMany(f => f.SelfAndChildren);

        internal IEnumerable<Comp> AllComponents => Components.SelectMany(c => c.SelfAndChildren);

        // ModelDoc2
        public new int GetType() => (int)DocType;
        public string GetPathName() => PathName;
        public string GetTitle() => Path.GetFileName(PathName);
        public SelectionMgr SelectionManager => this;
        public ModelDocExtension Extension => this;
        ConfigurationManager IModelDoc2.ConfigurationManager => this;
        public FeatureManager FeatureManager => this;
        public void ClearSelection2(bool All) { Selection.Clear(); App.Changed(); }

        public bool EditSuppress2() => SetSelectedSuppression(true);
        public bool EditUnsuppress2() => SetSelectedSuppression(false);

        private bool SetSelectedSuppression(bool suppressed)
        {
            if (Selection.Count == 0) return false;
            foreach (Sel s in Selection)
            {
                if (s.Obj is Feat f) f.Suppressed = suppressed;
                else if (s.Obj is Comp c) c.Suppressed = suppressed;
            }
            Dirty = true;
            App.Changed();
            return true;
        }

        public void HideComponent2() { SetVisible(false); }
        public void ShowComponent2() { SetVisible(true); }

        private void SetVisible(bool visible)
        {
            foreach (Sel s in Selection.Where(s => s.Component != null)) s.Component.Hidden = !visible;
            Dirty = true;
            App.Changed();
        }

        public bool ShowConfiguration2(string ConfigurationName)
        {
            Config c = Configurations.FirstOrDefault(x => x.Name == ConfigurationName);
            if (c == null) return false;
            Active = c;
            App.Changed();
            return true;
        }

        /// <summary>
        /// Nothing is regenerated, since the model holds no geometry; SolidWorks rebuilds the model
        /// here.
        /// </summary>
        public bool ForceRebuild3(bool TopOnly) { Log.Add("Rebuild"); App.Changed(); return true; }

        /// <summary>A dimension by its full name "D1@Feature" (this document's name may follow).</summary>
        public object Parameter(string Name)
        {
            return AllDimensions().FirstOrDefault(d => d.Matches(Name, null));
        }

        internal IEnumerable<Dim> AllDimensions() => AllFeatures.SelectMany(f => f.Dimensions);

        /// <summary>
        /// The file is neither opened nor checked, and only its name becomes a new top-level
        /// feature; SolidWorks inserts the library part's features.
        /// </summary>
        public void InsertLibraryFeature(string LibFeatPartNameIn)
        {
            Features.Add(new Feat(this, new XElement("feature", new XAttribute("name", Path.GetFileNameWithoutExtension(LibFeatPartNameIn)), new XAttribute("type", "LibraryFeature"))));
            Dirty = true;
            App.Changed();
        }

        /// <summary>
        /// IsStoring is ignored and each call gives a new stream over a copy of the stored bytes,
        /// so what an add-in writes is not kept; SolidWorks saves such data with the document.
        /// </summary>
        public object IGet3rdPartyStorage(string StreamName, bool IsStoring)
        {
            Storages.TryGetValue(StreamName, out byte[] data);
            return new MemoryComStream(data ?? new byte[0]);
        }

        public bool IRelease3rdPartyStorage(string StreamName) => true;
        public bool GetSaveFlag() => Dirty;

        // AssemblyDoc
        public object GetComponents(bool ToplevelOnly) => (ToplevelOnly ? Components : AllComponents).Cast<object>().ToArray();
        public void EditAssembly() { }
        public int EditPart2(bool Silent, bool AllowReadOnly, ref int Information) { Information = 0; return 0; }

        /// <summary>
        /// ConfigName and ReAttachMates are ignored, so a replaced component keeps its stored
        /// configuration name or follows the new document's active one; SolidWorks uses ConfigName.
        /// </summary>
        public bool ReplaceComponents(string FileName, string ConfigName, bool ReplaceAllInstance, bool ReAttachMates)
        {
            if (!File.Exists(FileName)) return false;
            List<Comp> selected = Selection.Where(s => s.Component != null).Select(s => s.Component).ToList();
            if (selected.Count == 0) return false;
            foreach (Comp c in selected.ToList())
            {
                IEnumerable<Comp> targets = ReplaceAllInstance ? AllComponents.Where(x => x.Model == c.Model).ToList() : new List<Comp> { c };
                foreach (Comp t in targets) t.Replace(FileName);
            }
            Dirty = true;
            App.Changed();
            return true;
        }

        /// <summary>
        /// Solving, UseNamedConfiguration and ExcludeFromBOM are ignored and ConfigurationName is
        /// always applied; in SolidWorks a named configuration is used only when
        /// UseNamedConfiguration is true.
        /// </summary>
        public bool CompConfigProperties4(int Suppression, int Solving, bool Visibility, bool UseNamedConfiguration, string ConfigurationName, bool ExcludeFromBOM)
        {
            List<Comp> selected = Selection.Where(s => s.Component != null).Select(s => s.Component).ToList();
            if (selected.Count == 0) return false;
            foreach (Comp c in selected)
            {
                if (c.Model == null || !c.Model.ShowConfiguration2(ConfigurationName)) return false;
                c.ReferencedConfiguration = ConfigurationName;
                c.Suppressed = Suppression == (int)swComponentSuppressionState_e.swComponentSuppressed;
                c.Hidden = !Visibility;
            }
            Dirty = true;
            App.Changed();
            return true;
        }

        // ModelDocExtension
        /// <summary>
        /// Selects by name and type: COMPONENT by "Name-1@Assembly" (nested: "A-1@Asm/B-1@A"),
        /// DIMENSION by "D1@Feature" in a part or "D1@Feature@Component-1@Assembly" in an assembly,
        /// features (BODYFEATURE, SKETCH, FTRFOLDER, MATE, COMPPATTERN) by their name, or
        /// "Name@Component-1@Assembly" for one inside a component.
        /// </summary>
        public bool SelectByID2(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, Callout Callout, int SelectOption)
        {
            if (!Append) Selection.Clear();
            Sel found = Find(Name ?? "", (Type ?? "").ToUpperInvariant());
            if (found == null) { App.Changed(); return false; }
            found.Mark = Mark;
            Selection.Add(found);
            App.Changed();
            return true;
        }

        internal Sel Find(string name, string type)
        {
            if (type == "COMPONENT")
            {
                Comp c = AllComponents.FirstOrDefault(x => string.Equals(x.GetSelectByIDString(), name, StringComparison.OrdinalIgnoreCase));
                return c == null ? null : new Sel { Obj = c, Type = swSelectType_e.swSelCOMPONENTS, Component = c };
            }
            if (type == "DIMENSION")
            {
                Dim d = AllDimensions().FirstOrDefault(x => x.Matches(name, Title));
                if (d != null) return new Sel { Obj = d, Type = swSelectType_e.swSelDIMENSIONS };
                foreach (Comp c in AllComponents.Where(x => x.Model != null))
                {
                    string suffix = "@" + c.Name2 + "@" + Title;
                    if (!name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) continue;
                    d = c.Model.AllDimensions().FirstOrDefault(x => x.Matches(name.Substring(0, name.Length - suffix.Length), null));
                    if (d != null) return new Sel { Obj = d, Type = swSelectType_e.swSelDIMENSIONS, Component = c };
                }
                return null;
            }
            swSelectType_e selType;
            switch (type)
            {
                case "SKETCH": selType = swSelectType_e.swSelSKETCHES; break;
                case "FTRFOLDER": selType = swSelectType_e.swSelFTRFOLDER; break;
                case "MATE": selType = swSelectType_e.swSelMATES; break;
                case "COMPPATTERN": selType = swSelectType_e.swSelCOMPPATTERN; break;
                case "BODYFEATURE": selType = swSelectType_e.swSelBODYFEATURES; break;
                default: return null;
            }
            Feat f = AllFeatures.FirstOrDefault(x => x.SelectType == selType && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (f != null) return new Sel { Obj = f, Type = selType };
            foreach (Comp c in AllComponents.Where(x => x.Model != null))
            {
                string suffix = "@" + c.Name2 + "@" + Title;
                if (!name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) continue;
                string inner = name.Substring(0, name.Length - suffix.Length);
                f = c.Model.AllFeatures.FirstOrDefault(x => x.SelectType == selType && string.Equals(x.Name, inner, StringComparison.OrdinalIgnoreCase));
                if (f != null) return new Sel { Obj = f, Type = selType, Component = c };
            }
            return null;
        }

        /// <summary>
        /// ConfigName is ignored: all configurations and the document level share one property set,
        /// while SolidWorks keeps configuration-specific properties apart.
        /// </summary>
        public CustomPropertyManager get_CustomPropertyManager(string ConfigName) => Properties;

        /// <summary>
        /// Version, Options and ExportData are ignored and this XML is written whatever the
        /// extension; Warnings stays untouched and any exception gives Errors 1, while SolidWorks
        /// picks the format by extension.
        /// </summary>
        public bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings)
        {
            try
            {
                ToXml().Save(Name);
                PathName = Path.GetFullPath(Name);
                Dirty = false;
                App.Changed();
                return true;
            }
            catch (Exception)
            {
                Errors = 1;
                return false;
            }
        }

        // SelectionMgr
        private List<Sel> Marked(int mark) => mark == -1 ? Selection : Selection.Where(s => s.Mark == mark).ToList();
        private Sel At(int index, int mark) { List<Sel> l = Marked(mark); return index >= 1 && index <= l.Count ? l[index - 1] : null; }
        public int GetSelectedObjectCount2(int Mark) => Marked(Mark).Count;
        public object GetSelectedObject6(int Index, int Mark) => At(Index, Mark)?.Obj;
        public object GetSelectedObject5(int Index) => At(Index, -1)?.Obj;
        public int GetSelectedObjectType3(int Index, int Mark) => (int)(At(Index, Mark)?.Type ?? swSelectType_e.swSelNOTHING);
        public int GetSelectedObjectMark(int Index) => At(Index, -1)?.Mark ?? 0;
        public Component2 GetSelectedObjectsComponent3(int Index, int Mark) => At(Index, Mark)?.Component;
        /// <summary>
        /// With no geometry, loops, drawing views and faces are always null, selection points are
        /// always the origin, and IsInEditTarget2 is always true.
        /// </summary>
        public Loop2 GetSelectedObjectLoop2(int Index, int Mark) => null;
        public View GetSelectedObjectsDrawingView2(int Index, int Mark) => null;
        public Face2 GetSelectedObjectsFace(int Index, int Mark) => null;
        public object GetSelectionPoint2(int Index, int Mark) => new double[] { 0, 0, 0 };
        public object GetSelectionPointInSketchSpace2(int Index, int Mark) => new double[] { 0, 0, 0 };
        public bool IsInEditTarget2(int Index, int Mark) => true;

        // ConfigurationManager
        public Configuration ActiveConfiguration => Active;

        // FeatureManager: the tree's top level is the features, then the components.
        public TreeControlItem GetFeatureTreeRootItem()
        {
            List<object> items = Features.Cast<object>().Concat(Components).ToList();
            return new TreeItem(null, items, -1);
        }
    }

    public class Config : Configuration
    {
        private readonly Doc _doc;
        public Config(Doc doc, string name) { _doc = doc; Name = name; }
        public string Name { get; }
        /// <summary>
        /// Makes a new root component on every call, also for a part; SolidWorks returns null for a
        /// part document.
        /// </summary>
        public Component2 GetRootComponent3(bool Resolve) => new Comp(_doc);
    }

    public class Comp : Component2
    {
        internal readonly Doc Owner;
        internal Doc Model;
        internal bool Suppressed;
        internal bool Hidden;
        internal readonly bool Root;
        internal string InstanceName;
        private string _referencedConfiguration;

        /// <summary>The root component of an assembly: its children are the assembly's components.</summary>
        internal Comp(Doc assembly) { Owner = assembly; Model = assembly; Root = true; InstanceName = assembly.Title; }

        internal Comp(Doc owner, XElement e)
        {
            Owner = owner;
            InstanceName = (string)e.Attribute("name");
            Suppressed = (bool?)e.Attribute("suppressed") ?? false;
            Hidden = (bool?)e.Attribute("hidden") ?? false;
            _referencedConfiguration = (string)e.Attribute("configuration");
            Model = owner.App.OpenDoc(Path.Combine(Path.GetDirectoryName(owner.PathName), (string)e.Attribute("file")));
        }

        internal XElement ToXml(string folder)
        {
            return new XElement("component", new XAttribute("name", InstanceName), new XAttribute("file", Model.PathName.StartsWith(folder + Path.DirectorySeparatorChar) ? Model.PathName.Substring(folder.Length + 1) : Model.PathName),
                new XAttribute("configuration", ReferencedConfiguration), new XAttribute("suppressed", Suppressed), new XAttribute("hidden", Hidden));
        }

        internal void Replace(string fileName)
        {
            Model = Owner.App.OpenDoc(fileName);
            InstanceName = Path.GetFileNameWithoutExtension(fileName) + InstanceName.Substring(InstanceName.LastIndexOf('-'));
        }

        internal IEnumerable<Comp> SelfAndChildren => new[] { this }.Concat(Children.SelectMany(c => c.SelfAndChildren));

        private IEnumerable<Comp> Children => Model != null && Model.DocType == swDocumentTypes_e.swDocASSEMBLY ? Model.Components : Enumerable.Empty<Comp>();

        public string Name => InstanceName;
        /// <summary>
        /// Gives only the instance name, also inside a subassembly, where SolidWorks prefixes the
        /// parent instances separated by slashes.
        /// </summary>
        public string Name2 => InstanceName;
        public string ReferencedConfiguration { get => _referencedConfiguration ?? Model?.Active.Name ?? ""; internal set => _referencedConfiguration = value; }
        public object GetModelDoc2() => Suppressed ? null : Model;
        public object GetChildren() => (Root ? Owner.Components : Children).Cast<object>().ToArray();
        public string GetPathName() => Model?.PathName ?? "";
        public bool IsRoot() => Root;
        public bool IsSuppressed() => Suppressed;
        public bool Visible => !Hidden;

        /// <summary>"Plate-1@Frame": the instance name at the assembly that holds it.</summary>
        public string GetSelectByIDString() => Root ? "" : InstanceName + "@" + Owner.Title;
    }

    public class Feat : Feature, FeatureFolder, Sketch
    {
        internal readonly Doc Owner;
        internal readonly string TypeName;
        internal bool Suppressed;
        internal readonly List<Feat> Children = new List<Feat>();
        internal readonly List<Dim> Dimensions = new List<Dim>();

        internal Feat(Doc owner, XElement e)
        {
            Owner = owner;
            Name = (string)e.Attribute("name");
            Suppressed = (bool?)e.Attribute("suppressed") ?? false;
            switch (e.Name.LocalName)
            {
                case "folder": TypeName = "FtrFolder"; break;
                case "sketch": TypeName = "ProfileFeature"; break;
                case "mate": TypeName = "MateCoincident"; break;
                case "pattern": TypeName = "LocalLPattern"; break;
                default: TypeName = (string)e.Attribute("type") ?? "Extrusion"; break;
            }
            foreach (XElement d in e.Elements("dimension")) Dimensions.Add(new Dim(this, d));
            foreach (XElement c in e.Elements().Where(x => x.Name != "dimension")) Children.Add(new Feat(owner, c));
        }

        internal XElement ToXml()
        {
            string element = SelectType == swSelectType_e.swSelFTRFOLDER ? "folder" : SelectType == swSelectType_e.swSelSKETCHES ? "sketch"
                : SelectType == swSelectType_e.swSelMATES ? "mate" : SelectType == swSelectType_e.swSelCOMPPATTERN ? "pattern" : "feature";
            var x = new XElement(element, new XAttribute("name", Name), new XAttribute("suppressed", Suppressed));
            if (element == "feature") x.Add(new XAttribute("type", TypeName));
            x.Add(Dimensions.Select(d => d.ToXml()), Children.Select(c => c.ToXml()));
            return x;
        }

        internal IEnumerable<Feat> SelfAndChildren => new[] { this }.Concat(Children.SelectMany(c => c.SelfAndChildren));

        internal swSelectType_e SelectType
        {
            get
            {
                switch (TypeName)
                {
                    case "FtrFolder": return swSelectType_e.swSelFTRFOLDER;
                    case "ProfileFeature": return swSelectType_e.swSelSKETCHES;
                    case "MateCoincident": return swSelectType_e.swSelMATES;
                    case "LocalLPattern": return swSelectType_e.swSelCOMPPATTERN;
                    default: return swSelectType_e.swSelBODYFEATURES;
                }
            }
        }

        public string Name { get; }
        public string GetTypeName2() => TypeName;

        public string GetNameForSelection(out string SelectType)
        {
            SelectType = this.SelectType == swSelectType_e.swSelSKETCHES ? "SKETCH" : this.SelectType == swSelectType_e.swSelFTRFOLDER ? "FTRFOLDER" : "BODYFEATURE";
            return Owner.DocType == swDocumentTypes_e.swDocASSEMBLY ? Name + "@" + Owner.Title : Name;
        }

        /// <summary>
        /// Returns the feature itself, which also acts as folder and sketch; SolidWorks returns a
        /// separate object specific to the feature's type.
        /// </summary>
        public object GetSpecificFeature2() => this;
        public bool Select2(bool Append, int Mark)
        {
            if (!Append) Owner.Selection.Clear();
            Owner.Selection.Add(new Doc.Sel { Obj = this, Type = SelectType, Mark = Mark });
            return true;
        }

        /// <summary>
        /// Config_opt and Config_names are ignored, so one flag covers every configuration, and any
        /// state but 0 unsuppresses; SolidWorks can suppress per configuration.
        /// </summary>
        public bool SetSuppression2(int SuppressionState, int Config_opt, object Config_names)
        {
            Suppressed = SuppressionState == (int)swFeatureSuppressionAction_e.swSuppressFeature;
            Owner.Dirty = true;
            Owner.App.Changed();
            return true;
        }

        public bool IsSuppressed() => Suppressed;
        public object GetFeatures() => Children.Cast<object>().ToArray();
        public object GetSketchPoints2() => new object[0];
        public object GetSketchSegments() => new object[0];
    }

    public class Dim : Dimension, DisplayDimension
    {
        private readonly Feat _feature;
        internal double Value;
        private readonly swDimensionParamType_e _kind;

        internal Dim(Feat feature, XElement e)
        {
            _feature = feature;
            Name = (string)e.Attribute("name");
            Value = double.Parse((string)e.Attribute("value"), CultureInfo.InvariantCulture);
            string kind = (string)e.Attribute("kind") ?? "linear";
            _kind = kind == "angular" ? swDimensionParamType_e.swDimensionParamTypeDoubleAngular
                : kind == "linear" ? swDimensionParamType_e.swDimensionParamTypeDoubleLinear : swDimensionParamType_e.swDimensionParamTypeUnknown;
        }

        internal XElement ToXml() => new XElement("dimension", new XAttribute("name", Name), new XAttribute("value", Value.ToString("R", CultureInfo.InvariantCulture)),
            new XAttribute("kind", _kind == swDimensionParamType_e.swDimensionParamTypeDoubleAngular ? "angular" : _kind == swDimensionParamType_e.swDimensionParamTypeDoubleLinear ? "linear" : "count"));

        /// <summary>"D1@Feature", or with the document's name and kind after it.</summary>
        internal bool Matches(string name, string docTitle)
        {
            string own = Name + "@" + _feature.Name;
            return string.Equals(name, own, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, FullName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, own + "@" + (docTitle ?? _feature.Owner.Title), StringComparison.OrdinalIgnoreCase);
        }

        public string Name { get; }
        /// <summary>"D1@Sketch1@Plate.Part", "D1@Distance1@Frame.Assembly".</summary>
        public string FullName => Name + "@" + _feature.Name + "@" + _feature.Owner.Title + (_feature.Owner.DocType == swDocumentTypes_e.swDocASSEMBLY ? ".Assembly" : ".Part");
        public new int GetType() => (int)_kind;
        /// <summary>
        /// Configuration arguments are ignored here and in SetSystemValue3: one value serves every
        /// configuration, unlike SolidWorks.
        /// </summary>
        public double GetSystemValue2(string Configuration) => Value;
        public object GetSystemValue3(int WhichConfigurations, object Config_names) => new double[] { Value };

        public int SetSystemValue3(double NewValue, int WhichConfigurations, object Config_names)
        {
            Value = NewValue;
            _feature.Owner.Dirty = true;
            _feature.Owner.App.Changed();
            return 0;
        }

        public Dimension GetDimension2(int Index) => Index == 0 ? this : null;
    }

    public class TreeItem : TreeControlItem
    {
        private readonly List<object> _siblings;
        private readonly int _index;
        private readonly object _object;

        internal TreeItem(object obj, List<object> siblings, int index) { _object = obj; _siblings = siblings; _index = index; }

        public int ObjectType => _object is Comp ? (int)swTreeControlItemType_e.swFeatureManagerItem_Component : (int)swTreeControlItemType_e.swFeatureManagerItem_Feature;
        public object Object => _object;
        public string Text => (_object as Feat)?.Name ?? (_object as Comp)?.Name2 ?? "";
        /// <summary>
        /// Only the root item has children, so GetFirstChild gives null for every feature or
        /// component; SolidWorks lets folders and subassemblies be expanded.
        /// </summary>
        public TreeControlItem GetFirstChild() => _index == -1 && _siblings.Count > 0 ? new TreeItem(_siblings[0], _siblings, 0) : null;
        public TreeControlItem GetNext() => _index >= 0 && _index + 1 < _siblings.Count ? new TreeItem(_siblings[_index + 1], _siblings, _index + 1) : null;
    }

    public class PropMan : CustomPropertyManager
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// FieldType is ignored and GetAll reports every property as text, while SolidWorks keeps
        /// the given type.
        /// </summary>
        public int Add2(string FieldName, int FieldType, string FieldValue)
        {
            if (Values.ContainsKey(FieldName)) return 0;
            Values[FieldName] = FieldValue;
            return 1;
        }

        public int Set(string FieldName, string FieldValue)
        {
            if (!Values.ContainsKey(FieldName)) return 1;
            Values[FieldName] = FieldValue;
            return 0;
        }

        public int Delete(string FieldName) => Values.Remove(FieldName) ? 0 : 1;

        /// <summary>
        /// UseCached is ignored and the resolved value is the raw text, without SolidWorks's
        /// resolving of linked values.
        /// </summary>
        public void Get4(string FieldName, bool UseCached, out string ValOut, out string ResolvedValOut)
        {
            Values.TryGetValue(FieldName, out ValOut);
            ValOut = ValOut ?? "";
            ResolvedValOut = ValOut;
        }

        public int GetAll(ref object PropNames, ref object PropTypes, ref object PropValues)
        {
            PropNames = Values.Keys.ToArray();
            PropTypes = Values.Keys.Select(k => (int)swCustomInfoType_e.swCustomInfoText).ToArray();
            PropValues = Values.Values.ToArray();
            return Values.Count;
        }
    }

    /// <summary>A document's third-party storage stream held in memory.</summary>
    public class MemoryComStream : System.Runtime.InteropServices.ComTypes.IStream
    {
        private readonly MemoryStream _stream;
        public MemoryComStream(byte[] data) { _stream = new MemoryStream(); _stream.Write(data, 0, data.Length); _stream.Position = 0; }
        public void Read(byte[] pv, int cb, IntPtr pcbRead) { int n = _stream.Read(pv, 0, cb); if (pcbRead != IntPtr.Zero) System.Runtime.InteropServices.Marshal.WriteInt32(pcbRead, n); }
        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { _stream.Write(pv, 0, cb); if (pcbWritten != IntPtr.Zero) System.Runtime.InteropServices.Marshal.WriteInt32(pcbWritten, cb); }
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag) { pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { cbSize = _stream.Length }; }
        /// <summary>
        /// The new position is not written to plibNewPosition, though IStream.Seek writes it there
        /// when that pointer is not null.
        /// </summary>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { _stream.Seek(dlibMove, (SeekOrigin)dwOrigin); }
        public void SetSize(long libNewSize) { _stream.SetLength(libNewSize); }
        public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { }
        public void Clone(out System.Runtime.InteropServices.ComTypes.IStream ppstm) { throw new NotSupportedException(); }
    }
}
