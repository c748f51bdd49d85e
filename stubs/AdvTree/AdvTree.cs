// Stand-in for the tree-with-columns control (DevComponents AdvTree names): a TreeView whose nodes
// carry one cell per column, bound to a list through DataSource with ParentFieldNames "Key, Parent"
// building the hierarchy. Only the members that the add-in's dialog uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eStyleBorderType { None, Solid }
    public enum eCornerType { Square, Rounded }

    /// <summary>Visual style values; the stand-in keeps them and draws with TextColor and BackColor.</summary>
    public class ElementStyle
    {
        public string Name { get; set; }
        public string Class { get; set; }
        public string Description { get; set; }
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
        public Color TextColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color BorderColor { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public int BorderTopWidth { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
    }
}

namespace DevComponents.AdvTree
{
    using DevComponents.DotNetBar;

    public enum eExpandButtonType { Plus, Triangle }
    public enum eMultiSelectRule { NodeState, SameParent, AnyNode }

    public class ColumnWidth
    {
        /// <summary>
        /// The width is only stored in this stub and no column gets a width of its own, while the
        /// real AdvTree sizes each column by it.
        /// </summary>
        public int Absolute { get; set; } = 100;
        public bool AutoSizeMinHeader { get; set; }
    }

    /// <summary>A column; its Text and Visible show in the tree at once.</summary>
    public class ColumnHeader
    {
        private string _text;
        private bool _visible = true;
        internal AdvTree Tree;

        public string Name { get; set; }
        public string Text { get { return _text; } set { _text = value; Tree?.ShowColumns(); } }
        public string ColumnName { get; set; }
        public string DataFieldName { get; set; }
        public bool Editable { get; set; } = true;
        public bool SortingEnabled { get; set; } = true;
        public bool Visible { get { return _visible; } set { _visible = value; Tree?.ShowColumns(); } }
        public ColumnWidth Width { get; } = new ColumnWidth();
    }

    /// <summary>The tree's columns; a column added belongs to the tree.</summary>
    public class ColumnHeaderCollection : System.Collections.ObjectModel.Collection<ColumnHeader>
    {
        private readonly AdvTree _tree;

        internal ColumnHeaderCollection(AdvTree tree) { _tree = tree; }

        protected override void InsertItem(int index, ColumnHeader item)
        {
            item.Tree = _tree;
            base.InsertItem(index, item);
        }
    }

    public class Cell
    {
        internal Node Owner;
        internal ColumnHeader Column;
        private string _text = "";

        public string Text
        {
            get { return _text; }
            set { _text = value ?? ""; Owner?.UpdateText(); }
        }
    }

    public class CellCollection : List<Cell>
    {
        /// <summary>The cell of the column with this name (its Name or its ColumnName).</summary>
        public Cell GetByColumnName(string columnName)
        {
            return this.FirstOrDefault(c => c.Column.Name == columnName || c.Column.ColumnName == columnName);
        }
    }

    public class Node
    {
        internal readonly TreeNode View = new TreeNode();
        private bool _enabled = true;

        public Node() { View.Tag = this; }

        public object DataKey { get; set; }
        public CellCollection Cells { get; } = new CellCollection();
        public List<Node> Nodes { get; } = new List<Node>();
        public AdvTree TreeControl { get; internal set; }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; View.ForeColor = value ? SystemColors.WindowText : SystemColors.GrayText; }
        }

        public int ImageIndex
        {
            get { return View.ImageIndex; }
            set { View.ImageIndex = value; View.SelectedImageIndex = value; }
        }

        /// <summary>The visible columns' cells side by side.</summary>
        internal void UpdateText()
        {
            // The cells are joined into the one text of a plain TreeNode, whereas the real AdvTree
            // draws each cell in a column of its own.
            View.Text = string.Join("  |  ", Cells.Where(c => c.Column.Visible).Select(c => c.Text));
        }
    }

    public class AdvTree : UserControl, ISupportInitialize
    {
        private readonly TreeView _view = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true };
        private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.Control, AutoEllipsis = true };
        private object _dataSource;
        private readonly List<Node> _selected = new List<Node>();

        public AdvTree()
        {
            Columns = new ColumnHeaderCollection(this);
            Controls.Add(_view);
            Controls.Add(_header);
            _view.MouseDown += (s, e) => { TreeNode hit = _view.GetNodeAt(e.Location); if (hit != null) Select((Node)hit.Tag); };
            _view.AfterSelect += (s, e) => { if (e.Action == TreeViewAction.ByKeyboard) Select((Node)e.Node.Tag); };
            _view.KeyDown += View_KeyDown;
        }

        public ColumnHeaderCollection Columns { get; }
        public List<ElementStyle> Styles { get; } = new List<ElementStyle>();
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ElementStyle NodeStyle { get; set; }
        public List<Node> Nodes { get; } = new List<Node>();
        /// <summary>
        /// CellEdit, DragDropEnabled and DragDropNodeCopyEnabled are only stored in this stub.
        /// Nothing here edits cells in place or drags nodes, unlike the real AdvTree, which turns
        /// those features on with these properties.
        /// </summary>
        public bool CellEdit { get; set; }
        public bool DragDropEnabled { get; set; }
        public bool DragDropNodeCopyEnabled { get; set; }
        public bool GridColumnLines { get; set; }
        public eExpandButtonType ExpandButtonType { get; set; }
        public string LicenseKey { get; set; }
        public bool MultiSelect { get; set; }
        /// <summary>
        /// MultiSelectRule is only stored. Select below adds any enabled node, so the limit that
        /// the real AdvTree puts on which nodes may be selected together has no effect here.
        /// </summary>
        public eMultiSelectRule MultiSelectRule { get; set; }
        public string PathSeparator { get; set; }
        public ImageList ImageList { get => _view.ImageList; set => _view.ImageList = value; }

        /// <summary>"KeyField, ParentField": a bound item is placed below the item whose key equals its parent value.</summary>
        public string ParentFieldNames { get; set; }

        public List<Node> SelectedNodes => _selected.ToList();

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource is IBindingList oldList) oldList.ListChanged -= List_ListChanged;
                _dataSource = value;
                if (_dataSource is IBindingList newList) newList.ListChanged += List_ListChanged;
                Bind();
            }
        }

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) RefreshCells(Nodes);
            else Bind();
        }

        /// <summary>Builds one node per item of the data source, with one cell per column.</summary>
        private void Bind()
        {
            Nodes.Clear();
            _selected.Clear();
            _view.Nodes.Clear();
            ShowColumns();
            if (!(_dataSource is IEnumerable items)) return;
            string[] fields = (ParentFieldNames ?? "").Split(',').Select(f => f.Trim()).ToArray();
            var byKey = new Dictionary<object, Node>();
            var all = new List<Tuple<Node, object>>();
            foreach (object item in items)
            {
                var node = new Node { DataKey = item, TreeControl = this };
                foreach (ColumnHeader column in Columns)
                    node.Cells.Add(new Cell { Owner = node, Column = column });
                SetCells(node);
                object key = fields.Length == 2 ? Field(item, fields[0]) : null;
                object parent = fields.Length == 2 ? Field(item, fields[1]) : null;
                if (key != null && !byKey.ContainsKey(key)) byKey[key] = node;
                all.Add(Tuple.Create(node, parent));
            }
            foreach (Tuple<Node, object> entry in all)
            {
                if (entry.Item2 != null && byKey.TryGetValue(entry.Item2, out Node parentNode) && parentNode != entry.Item1)
                {
                    parentNode.Nodes.Add(entry.Item1);
                    parentNode.View.Nodes.Add(entry.Item1.View);
                }
                else
                {
                    Nodes.Add(entry.Item1);
                    _view.Nodes.Add(entry.Item1.View);
                }
            }
        }

        /// <summary>The visible columns' texts in the header and their cells in the rows.</summary>
        internal void ShowColumns()
        {
            _header.Text = string.Join("  |  ", Columns.Where(c => c.Visible).Select(c => c.Text));
            ShowCells(Nodes);
        }

        private static void ShowCells(IEnumerable<Node> nodes)
        {
            foreach (Node node in nodes)
            {
                node.UpdateText();
                ShowCells(node.Nodes);
            }
        }

        /// <summary>The menu opens on the rows, which fill the control.</summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            _view.ContextMenuStrip = ContextMenuStrip;
        }

        private static object Field(object item, string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item).Find(name, true);
            return property?.GetValue(item);
        }

        private static void SetCells(Node node)
        {
            foreach (Cell cell in node.Cells)
                cell.Text = Convert.ToString(Field(node.DataKey, cell.Column.DataFieldName));
        }

        private static void RefreshCells(IEnumerable<Node> nodes)
        {
            foreach (Node node in nodes)
            {
                SetCells(node);
                RefreshCells(node.Nodes);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        public void ExpandAll() => _view.ExpandAll();

        /// <summary>
        /// A press (before a menu opens) or a key move selects the node; with Ctrl (MultiSelect) it is
        /// added or removed. Disabled nodes are not selected.
        /// </summary>
        private void Select(Node node)
        {
            if (!node.Enabled) return;
            if (!(MultiSelect && (ModifierKeys & Keys.Control) == Keys.Control))
                foreach (Node n in _selected) n.View.BackColor = Color.Empty;
            if (!(MultiSelect && (ModifierKeys & Keys.Control) == Keys.Control)) _selected.Clear();
            if (_selected.Contains(node)) { _selected.Remove(node); node.View.BackColor = Color.Empty; }
            else { _selected.Add(node); node.View.BackColor = SystemColors.Highlight; }
        }

        /// <summary>Shift+F10 opens the menu below the first selected row, as a right-click does.</summary>
        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData != (Keys.Shift | Keys.F10) || ContextMenuStrip == null || _selected.Count == 0) return;
            ContextMenuStrip.Show(_view, new Point(_selected[0].View.Bounds.Left, _selected[0].View.Bounds.Bottom));
            e.Handled = true;
        }
    }
}
