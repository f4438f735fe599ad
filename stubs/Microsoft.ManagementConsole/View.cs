// Stand-in for the MMC 3.0 SDK (Microsoft.ManagementConsole): result pane views and their selection.
namespace Microsoft.ManagementConsole
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class SelectionData
    {
        internal event EventHandler Changed;

        private string displayName;

        public SelectionData()
        {
            ActionsPaneItems = new ActionsPaneItemCollection();
            ActionsPaneItems.Changed += delegate { OnChanged(); };
        }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }

        public object SelectionObject { get; private set; }

        public bool MultiSelection { get; private set; }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                OnChanged();
            }
        }

        /// <summary>
        /// nodeTypes and sharedData are ignored in this stub, whereas MMC hands them on to
        /// extension snap-ins for the selection.
        /// </summary>
        public void Update(object selectionObject, bool multiSelection, Guid[] nodeTypes, object sharedData)
        {
            SelectionObject = selectionObject;
            MultiSelection = multiSelection;
            OnChanged();
        }

        public void Clear()
        {
            SelectionObject = null;
            displayName = null;
            OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    public abstract class View
    {
        internal event System.Action<Point> ContextMenuRequested;

        protected View()
        {
            SelectionData = new SelectionData();
        }

        public ScopeNode ScopeNode { get; internal set; }

        public SnapIn SnapIn { get; internal set; }

        public SelectionData SelectionData { get; private set; }

        public void ShowContextMenu(Point point)
        {
            if (ContextMenuRequested != null)
            {
                ContextMenuRequested(point);
            }
        }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        internal void Initialize()
        {
            OnInitialize(new AsyncStatus());
        }
    }

    public class FormView : View
    {
        public Control Control { get; internal set; }
    }
}
