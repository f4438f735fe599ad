// Stand-in for the MMC 3.0 SDK (Microsoft.ManagementConsole): snap-in, scope nodes, view descriptions.
namespace Microsoft.ManagementConsole
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string snapInId)
        {
            SnapInId = snapInId;
        }

        public string SnapInId { get; private set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Empty in this stub, so the status that OnShutdown gets cannot report progress or completion,
    /// as MMC's AsyncStatus does through ReportProgress and Complete.
    /// </summary>
    public class AsyncStatus
    {
    }

    public abstract class SnapIn
    {
        public ScopeNode RootNode { get; set; }

        protected virtual void OnShutdown(AsyncStatus status)
        {
        }

        internal void Shutdown()
        {
            OnShutdown(new AsyncStatus());
        }
    }

    public class ScopeNode
    {
        public ScopeNode()
        {
            Children = new Collection<ScopeNode>();
            ViewDescriptions = new ViewDescriptionCollection();
            ActionsPaneItems = new ActionsPaneItemCollection();
        }

        public string DisplayName { get; set; }

        public object Tag { get; set; }

        public Collection<ScopeNode> Children { get; private set; }

        public ViewDescriptionCollection ViewDescriptions { get; private set; }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }
    }

    public class ViewDescriptionCollection : Collection<ViewDescription>
    {
        public int DefaultIndex { get; set; }
    }

    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }

        public Type ViewType { get; set; }

        internal abstract View CreateView();
    }

    public class FormViewDescription : ViewDescription
    {
        public Type ControlType { get; set; }

        internal override View CreateView()
        {
            FormView view = (FormView)Activator.CreateInstance(ViewType);
            view.Control = (Control)Activator.CreateInstance(ControlType);
            return view;
        }
    }
}
