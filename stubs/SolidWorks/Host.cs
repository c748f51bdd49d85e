// Stand-in for the CAD host program: opens a document file, loads an add-in assembly, connects it
// (ISwAddin.ConnectToSW), shows the add-in's menu items in its window and runs them; the model tree
// on the left holds the selection. Usage:
//   mono SldWorks.exe [--addin Path/To/AddIn.dll] [--run "Command"] model.SLDASM
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace SldWorksHost
{
    public class HostApp : SldWorks
    {
        private readonly Dictionary<string, Doc> _docs = new Dictionary<string, Doc>(StringComparer.OrdinalIgnoreCase);
        private object _callbacks;
        internal readonly List<MenuCommand> Menu = new List<MenuCommand>();
        internal Doc Active;
        internal event EventHandler ModelChanged;

        internal class MenuCommand { public int DocumentType; public string Path; public string Callback; public string Hint; }

        /// <summary>Opens a document file (once per path) and makes it the active one.</summary>
        public Doc Open(string path)
        {
            Active = OpenDoc(path);
            Changed();
            return Active;
        }

        internal Doc OpenDoc(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            if (!_docs.TryGetValue(full, out Doc doc))
            {
                doc = new Doc(this, full);
                _docs[full] = doc;
            }
            return doc;
        }

        internal void Changed() => ModelChanged?.Invoke(this, EventArgs.Empty);

        public object ActiveDoc => Active;
        public bool CommandInProgress { get; set; }

        public bool SetAddinCallbackInfo2(int ModuleHandle, object AddinCallbacks, int Cookie)
        {
            _callbacks = AddinCallbacks;
            return true;
        }

        public int AddMenuItem5(int DocumentType, int Cookie, string MenuItem, int Position, string CallbackFunction, string EnableMethod, string HintString, object BitmapFileName)
        {
            Menu.Add(new MenuCommand { DocumentType = DocumentType, Path = MenuItem, Callback = CallbackFunction, Hint = HintString });
            Changed();
            return Menu.Count;
        }

        public bool RemoveMenu(int DocumentType, string MenuItemString, string CallbackFunction)
        {
            bool removed = Menu.RemoveAll(m => m.DocumentType == DocumentType && m.Path == MenuItemString) > 0;
            Changed();
            return removed;
        }

        /// <summary>The menu items of the add-in that apply to the active document.</summary>
        internal IEnumerable<MenuCommand> CommandsForActiveDoc => Menu.Where(m => Active != null && m.DocumentType == (int)Active.DocType);

        /// <summary>Calls the callback method that the add-in registered under this menu item.</summary>
        internal void Run(MenuCommand command)
        {
            MethodInfo method = _callbacks?.GetType().GetMethod(command.Callback, Type.EmptyTypes);
            if (method == null)
            {
                MessageBox.Show("The add-in has no command " + command.Callback + ".", "Host");
                return;
            }
            method.Invoke(_callbacks, null);
        }
    }

    public class HostForm : Form
    {
        private readonly HostApp _app;
        private readonly MenuStrip _menu = new MenuStrip();
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly ListBox _details = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly StatusStrip _status = new StatusStrip();
        private readonly ToolStripStatusLabel _statusText = new ToolStripStatusLabel();
        private bool _updating;

        public HostForm(HostApp app)
        {
            _app = app;
            Text = "CAD host (stand-in)";
            Size = new Size(900, 600);
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_tree);
            split.Panel2.Controls.Add(_details);
            _status.Items.Add(_statusText);
            Controls.Add(split);
            Controls.Add(_status);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            _tree.AfterSelect += Tree_AfterSelect;
            _app.ModelChanged += (s, e) => { if (!_updating && IsHandleCreated) RefreshView(); };
            // Under Mono, window handles made before an add-in's own UI thread runs break the X
            // connection, so layout that makes them waits until the form is shown.
            Shown += (s, e) => { split.SplitterDistance = 560; RefreshView(); };
        }

        private void RefreshView()
        {
            _updating = true;
            BuildMenu();
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            Doc doc = _app.Active;
            if (doc != null)
            {
                Text = "CAD host (stand-in) - " + doc.GetTitle() + " [" + doc.Active.Name + "]";
                TreeNode root = _tree.Nodes.Add(doc.GetTitle());
                AddDocNodes(root.Nodes, doc, null);
                // Expanding creates the tree's window, so it waits until the form is shown.
                if (IsHandleCreated) root.ExpandAll();
            }
            _tree.EndUpdate();
            _details.Items.Clear();
            if (doc != null)
            {
                foreach (KeyValuePair<string, string> p in doc.Properties.Values) _details.Items.Add("Property " + p.Key + " = " + p.Value);
                foreach (Doc.Sel s in doc.Selection) _details.Items.Add("Selected: " + Describe(s.Obj) + " (" + s.Type + ")");
                _statusText.Text = doc.Selection.Count + " selected";
            }
            _updating = false;
        }

        private static string Describe(object o)
        {
            if (o is Dim d) return d.FullName + " = " + d.Value;
            if (o is Feat f) return f.Name + (f.Suppressed ? " (suppressed)" : "");
            if (o is Comp c) return c.GetSelectByIDString();
            return Convert.ToString(o);
        }

        private void AddDocNodes(TreeNodeCollection nodes, Doc doc, Comp inComponent)
        {
            foreach (Config c in doc.Configurations) nodes.Add("Configuration " + c.Name + (c == doc.Active ? " (active)" : ""));
            foreach (Feat f in doc.Features) AddFeature(nodes, f, inComponent);
            foreach (Comp c in doc.Components)
            {
                TreeNode n = nodes.Add(c.Name2 + " <" + c.ReferencedConfiguration + ">" + (c.Suppressed ? " (suppressed)" : "") + (c.Hidden ? " (hidden)" : ""));
                n.Tag = new Doc.Sel { Obj = c, Type = swSelectType_e.swSelCOMPONENTS, Component = c };
                if (c.Model != null) AddDocNodes(n.Nodes, c.Model, c);
            }
        }

        private static void AddFeature(TreeNodeCollection nodes, Feat f, Comp inComponent)
        {
            TreeNode n = nodes.Add(f.Name + (f.Suppressed ? " (suppressed)" : ""));
            n.Tag = new Doc.Sel { Obj = f, Type = f.SelectType, Component = inComponent };
            foreach (Dim d in f.Dimensions)
                nodes[nodes.Count - 1].Nodes.Add(new TreeNode(d.Name + " = " + d.Value) { Tag = new Doc.Sel { Obj = d, Type = swSelectType_e.swSelDIMENSIONS, Component = inComponent } });
            foreach (Feat c in f.Children) AddFeature(n.Nodes, c, inComponent);
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_updating || _app.Active == null) return;
            _app.Active.Selection.Clear();
            if (e.Node.Tag is Doc.Sel sel) _app.Active.Selection.Add(new Doc.Sel { Obj = sel.Obj, Type = sel.Type, Component = sel.Component });
            _details.Items.Clear();
            foreach (Doc.Sel s in _app.Active.Selection) _details.Items.Add("Selected: " + Describe(s.Obj) + " (" + s.Type + ")");
            _statusText.Text = _app.Active.Selection.Count + " selected";
        }

        private void BuildMenu()
        {
            _menu.Items.Clear();
            var file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Open...", null, (s, e) =>
            {
                using (var dialog = new OpenFileDialog())
                    if (dialog.ShowDialog(this) == DialogResult.OK) _app.Open(dialog.FileName);
            });
            file.DropDownItems.Add("Save", null, (s, e) => { int err = 0, warn = 0; _app.Active?.SaveAs(_app.Active.PathName, 0, 0, null, ref err, ref warn); });
            file.DropDownItems.Add("Exit", null, (s, e) => Close());
            _menu.Items.Add(file);
            foreach (HostApp.MenuCommand command in _app.CommandsForActiveDoc)
            {
                // "Item@Menu" puts Item into the menu named Menu.
                string[] parts = command.Path.Split('@');
                string menuName = parts.Length > 1 ? parts[1] : "Tools";
                ToolStripMenuItem menu = _menu.Items.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Text == menuName);
                if (menu == null) { menu = new ToolStripMenuItem(menuName); _menu.Items.Add(menu); }
                HostApp.MenuCommand c = command;
                var item = new ToolStripMenuItem(parts[0], null, (s, e) => _app.Run(c)) { ToolTipText = command.Hint };
                menu.DropDownItems.Add(item);
            }
        }

        /// <summary>Runs the command as a click on its menu item would, leaving the menu closed.</summary>
        internal void RunCommand(string name)
        {
            HostApp.MenuCommand command = _app.CommandsForActiveDoc.FirstOrDefault(m => m.Path.Split('@')[0] == name);
            if (command == null) { MessageBox.Show("No command " + name + " for this document.", "Host"); return; }
            _app.Run(command);
        }

        [STAThread]
        public static int Main(string[] args)
        {
            string addinPath = null, run = null, model = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--addin") addinPath = args[++i];
                else if (args[i] == "--run") run = args[++i];
                else model = args[i];
            }
            Application.EnableVisualStyles();
            var app = new HostApp();
            if (model != null) app.Open(model);
            var form = new HostForm(app);
            ISwAddin addin = null;
            if (addinPath != null)
            {
                // The add-in's own references are found in its folder.
                string addinFolder = Path.GetDirectoryName(Path.GetFullPath(addinPath));
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string candidate = Path.Combine(addinFolder, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
                };
                Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(addinPath));
                Type type = assembly.GetExportedTypes().First(t => typeof(ISwAddin).IsAssignableFrom(t) && !t.IsAbstract);
                addin = (ISwAddin)Activator.CreateInstance(type);
                addin.ConnectToSW(app, 1);
            }
            if (run != null) form.Shown += (s, e) => form.BeginInvoke(new Action(() => form.RunCommand(run)));
            Application.Run(form);
            addin?.DisconnectFromSW();
            return 0;
        }
    }
}
