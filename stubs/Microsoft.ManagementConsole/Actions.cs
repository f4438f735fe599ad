// Stand-in for the MMC 3.0 SDK (Microsoft.ManagementConsole): the actions pane items a snap-in adds.
namespace Microsoft.ManagementConsole
{
    using System;
    using System.Collections.ObjectModel;

    public abstract class ActionsPaneItem
    {
    }

    public class ActionEventArgs : EventArgs
    {
    }

    public class Action : ActionsPaneItem
    {
        public delegate void ActionEventHandler(object sender, ActionEventArgs e);

        public event ActionEventHandler Triggered;

        public Action(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        internal void Trigger()
        {
            if (Triggered != null)
            {
                Triggered(this, new ActionEventArgs());
            }
        }
    }

    public class ActionSeparator : ActionsPaneItem
    {
    }

    public class ActionGroup : ActionsPaneItem
    {
        public ActionGroup(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
            Items = new ActionsPaneItemCollection();
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public ActionsPaneItemCollection Items { get; private set; }
    }

    public class ActionsPaneItemCollection : Collection<ActionsPaneItem>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, ActionsPaneItem item)
        {
            base.InsertItem(index, item);
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged();
        }

        protected override void SetItem(int index, ActionsPaneItem item)
        {
            base.SetItem(index, item);
            OnChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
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
}
