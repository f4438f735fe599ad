// Stand-in for the MMC 3.0 console: a window that loads a snap-in, shows its scope nodes, the selected
// node's view and the actions pane, fires the actions, and shows the selection's actions on right-click.
namespace Microsoft.ManagementConsole
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public class SnapInConsole : Form
    {
        private readonly SnapIn snapIn;
        private readonly TreeView scopeTree = new TreeView();
        private readonly Panel resultPane = new Panel();
        private readonly FlowLayoutPanel actionsPane = new FlowLayoutPanel();
        private readonly Dictionary<ScopeNode, View> views = new Dictionary<ScopeNode, View>();
        private ScopeNode selectedNode;

        public SnapInConsole(SnapIn snapIn)
        {
            this.snapIn = snapIn;
            SnapInSettingsAttribute settings = (SnapInSettingsAttribute)Attribute.GetCustomAttribute(snapIn.GetType(), typeof(SnapInSettingsAttribute));
            Text = "Console Root - " + (settings != null ? settings.DisplayName : snapIn.RootNode.DisplayName);
            Size = new Size(1100, 650);

            scopeTree.Dock = DockStyle.Left;
            scopeTree.Width = 240;
            scopeTree.HideSelection = false;
            scopeTree.Nodes.Add(CreateTreeNode(snapIn.RootNode));
            scopeTree.ExpandAll();
            scopeTree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { Select((ScopeNode)e.Node.Tag); };

            actionsPane.Dock = DockStyle.Right;
            actionsPane.Width = 210;
            actionsPane.FlowDirection = FlowDirection.TopDown;
            actionsPane.WrapContents = false;
            actionsPane.AutoScroll = true;
            actionsPane.BackColor = SystemColors.Window;

            resultPane.Dock = DockStyle.Fill;
            Controls.Add(resultPane);
            Controls.Add(new Splitter { Dock = DockStyle.Right });
            Controls.Add(actionsPane);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(scopeTree);
        }

        public View SelectedView
        {
            get { return selectedNode != null && views.ContainsKey(selectedNode) ? views[selectedNode] : null; }
        }

        public Control ActionsPane
        {
            get { return actionsPane; }
        }

        public View Select(ScopeNode node)
        {
            selectedNode = node;
            View view;
            if (!views.TryGetValue(node, out view) && node.ViewDescriptions.Count > 0)
            {
                view = node.ViewDescriptions[node.ViewDescriptions.DefaultIndex].CreateView();
                view.ScopeNode = node;
                view.SnapIn = snapIn;
                view.SelectionData.Changed += delegate { RefreshActions(); };
                view.ContextMenuRequested += ShowSelectionMenu;
                views[node] = view;
                // Only a FormView gets a control in the result pane; other views are created and
                // initialized but show nothing here, unlike MMC, which also draws list, message
                // and HTML views.
                FormView formView = view as FormView;
                if (formView != null)
                {
                    formView.Control.Dock = DockStyle.Fill;
                    resultPane.Controls.Add(formView.Control);
                }
                view.Initialize();
            }
            foreach (KeyValuePair<ScopeNode, View> pair in views)
            {
                FormView formView = pair.Value as FormView;
                if (formView != null)
                {
                    formView.Control.Visible = pair.Key == node;
                }
            }
            TreeNode[] treeNodes = scopeTree.Nodes.Find(node.DisplayName, true);
            if (treeNodes.Length > 0 && scopeTree.SelectedNode != treeNodes[0])
            {
                scopeTree.SelectedNode = treeNodes[0];
            }
            RefreshActions();
            return view;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            snapIn.Shutdown();
            base.OnFormClosed(e);
        }

        private TreeNode CreateTreeNode(ScopeNode node)
        {
            TreeNode treeNode = new TreeNode(node.DisplayName) { Name = node.DisplayName, Tag = node };
            node.ActionsPaneItems.Changed += delegate { RefreshActions(); };
            // The tree is built once, and only action changes are watched afterwards, so scope
            // nodes added to or removed from Children later never appear, whereas MMC updates the
            // scope pane as that collection changes.
            foreach (ScopeNode child in node.Children)
            {
                treeNode.Nodes.Add(CreateTreeNode(child));
            }
            return treeNode;
        }

        private void RefreshActions()
        {
            actionsPane.SuspendLayout();
            foreach (Control control in actionsPane.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
            }
            actionsPane.Controls.Clear();
            actionsPane.Controls.Add(new Label { Text = "Actions", Font = new Font(Font, FontStyle.Bold), Width = 190 });
            if (selectedNode != null)
            {
                AddHeader(selectedNode.DisplayName);
                AddItems(selectedNode.ActionsPaneItems, 0);
                View view = SelectedView;
                if (view != null && view.SelectionData.SelectionObject != null)
                {
                    AddHeader(view.SelectionData.DisplayName);
                    AddItems(view.SelectionData.ActionsPaneItems, 0);
                }
            }
            actionsPane.ResumeLayout();
        }

        private void AddHeader(string text)
        {
            actionsPane.Controls.Add(new Label { Text = text, BackColor = SystemColors.ControlLight, Width = 190, AutoEllipsis = true, Margin = new Padding(3, 8, 3, 2) });
        }

        private void AddItems(ActionsPaneItemCollection items, int indent)
        {
            foreach (ActionsPaneItem item in items)
            {
                Action action = item as Action;
                ActionGroup group = item as ActionGroup;
                if (action != null)
                {
                    Button button = new Button { Text = action.DisplayName, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, Width = 190 - indent, Margin = new Padding(3 + indent, 1, 3, 1) };
                    button.FlatAppearance.BorderSize = 0;
                    new ToolTip().SetToolTip(button, action.Description);
                    button.Click += delegate { Trigger(action); };
                    actionsPane.Controls.Add(button);
                }
                else if (group != null)
                {
                    // A group is listed inline, with its items indented 16 pixels per level, where
                    // MMC shows an action group as a submenu.
                    actionsPane.Controls.Add(new Label { Text = group.DisplayName + " >", Width = 190 - indent, Margin = new Padding(3 + indent, 3, 3, 1) });
                    AddItems(group.Items, indent + 16);
                }
                else
                {
                    actionsPane.Controls.Add(new Label { BorderStyle = BorderStyle.Fixed3D, Height = 2, Width = 190 - indent });
                }
            }
        }

        private void ShowSelectionMenu(Point point)
        {
            View view = SelectedView;
            if (view != null && view.SelectionData.SelectionObject != null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                AddMenuItems(menu.Items, view.SelectionData.ActionsPaneItems);
                menu.Show(point);
            }
        }

        private void AddMenuItems(ToolStripItemCollection menuItems, ActionsPaneItemCollection items)
        {
            foreach (ActionsPaneItem item in items)
            {
                Action action = item as Action;
                ActionGroup group = item as ActionGroup;
                if (action != null)
                {
                    menuItems.Add(action.DisplayName, null, delegate { Trigger(action); });
                }
                else if (group != null)
                {
                    ToolStripMenuItem groupItem = new ToolStripMenuItem(group.DisplayName);
                    AddMenuItems(groupItem.DropDownItems, group.Items);
                    menuItems.Add(groupItem);
                }
                else
                {
                    menuItems.Add(new ToolStripSeparator());
                }
            }
        }

        private void Trigger(Action action)
        {
            try
            {
                action.Trigger();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Microsoft.ManagementConsole.exe <snap-in assembly>");
                Environment.Exit(2);
            }
            string path = Path.GetFullPath(args[0]);
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                string candidate = Path.Combine(Path.GetDirectoryName(path), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            // Takes the first concrete SnapIn subclass carrying SnapInSettingsAttribute straight
            // from the assembly named on the command line; MMC itself loads only snap-ins
            // registered on the machine.
            Type snapInType = Assembly.LoadFrom(path).GetTypes().First(t => t.IsSubclassOf(typeof(SnapIn)) && !t.IsAbstract && t.IsDefined(typeof(SnapInSettingsAttribute), false));
            Application.EnableVisualStyles();
            Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
                MessageBox.Show(e.Exception.Message, snapInType.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            Application.Run(new SnapInConsole((SnapIn)Activator.CreateInstance(snapInType)));
        }
    }
}
