// Stand-in for PowerShell's extension API that a snap-in builds on: provider and cmdlet base classes,
// their attributes, drives, and the session state a cmdlet resolves paths with. Providers get paths
// inside their drive, with '/' between the parts ("" is the drive's root).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation.Host;

namespace System.Management.Automation
{
    public class ProviderInfo
    {
        internal ProviderInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class PSDriveInfo
    {
        /// <summary>
        /// A null name, provider or root is stored as is, where PowerShell's constructor throws
        /// ArgumentNullException.
        /// </summary>
        public PSDriveInfo(string name, ProviderInfo provider, string root, string description, PSCredential credential)
        {
            Name = name;
            Provider = provider;
            Root = root;
            Description = description;
            Credential = credential;
        }

        protected PSDriveInfo(PSDriveInfo driveInfo)
            : this(driveInfo.Name, driveInfo.Provider, driveInfo.Root, driveInfo.Description, driveInfo.Credential)
        {
        }

        public string Name { get; private set; }

        public ProviderInfo Provider { get; private set; }

        public string Root { get; private set; }

        public string Description { get; private set; }

        public PSCredential Credential { get; private set; }
    }

    // A resolved path: Drive is null for a path of the local file system.
    public sealed class PathInfo
    {
        internal PathInfo(PSDriveInfo drive, string path, string providerPath)
        {
            Drive = drive;
            Path = path;
            ProviderPath = providerPath;
        }

        public PSDriveInfo Drive { get; private set; }

        public string Path { get; private set; }

        public string ProviderPath { get; private set; }
    }

    public sealed class SessionState
    {
        internal SessionState(CommandContext context)
        {
            Path = new PathIntrinsics(context);
        }

        public PathIntrinsics Path { get; private set; }
    }

    public sealed class PathIntrinsics
    {
        private readonly CommandContext context;

        internal PathIntrinsics(CommandContext context)
        {
            this.context = context;
        }

        // The existing items that the path names; wildcards in its last part expand (no match: none).
        // A path that names nothing throws ItemNotFoundException.
        public Collection<PathInfo> GetResolvedPSPathFromPSPath(string path)
        {
            return context.Resolve(path, true);
        }

        // The path inside its drive, or the full local path, whether the item exists or not.
        public string GetUnresolvedProviderPathFromPSPath(string path)
        {
            PSDriveInfo drive;
            return context.Engine.Split(path, out drive);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; private set; }

        public string NounName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterAttribute : Attribute
    {
        public bool Mandatory { get; set; }

        public int Position { get; set; } = int.MinValue;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames)
        {
            AliasNames = aliasNames;
        }

        public IList<string> AliasNames { get; private set; }
    }

    public abstract class Cmdlet
    {
        internal CommandContext Context { get; set; }

        protected virtual void ProcessRecord()
        {
        }

        internal void Process()
        {
            ProcessRecord();
        }

        public void WriteObject(object sendToPipeline)
        {
            Context.Output.Add(PSObject.AsPSObject(sendToPipeline));
        }

        public void WriteError(ErrorRecord errorRecord)
        {
            Context.WriteError(errorRecord);
        }
    }

    public abstract class PSCmdlet : Cmdlet
    {
        public SessionState SessionState
        {
            get { return new SessionState(Context); }
        }

        public PSHost Host
        {
            get { return Context.Engine.Host; }
        }
    }
}

namespace System.Management.Automation.Provider
{
    /// <summary>
    /// Only None and Credentials of PowerShell's capability flags are here, and Credentials keeps
    /// PowerShell's value 32.
    /// </summary>
    [Flags]
    public enum ProviderCapabilities
    {
        None = 0,
        Credentials = 32,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletProviderAttribute : Attribute
    {
        public CmdletProviderAttribute(string providerName, ProviderCapabilities providerCapabilities)
        {
            ProviderName = providerName;
            ProviderCapabilities = providerCapabilities;
        }

        public string ProviderName { get; private set; }

        public ProviderCapabilities ProviderCapabilities { get; private set; }
    }

    // PowerShell's provider classes (CmdletProvider up to NavigationCmdletProvider) in one: the calls
    // the engine makes for the commands it knows.
    public abstract class NavigationCmdletProvider
    {
        internal CommandContext Context { get; set; }

        internal PSDriveInfo Drive { get; set; }

        internal object DynamicParameterValues { get; set; }

        public ProviderInfo ProviderInfo { get; internal set; }

        protected PSDriveInfo PSDriveInfo
        {
            get { return Drive; }
        }

        protected object DynamicParameters
        {
            get { return DynamicParameterValues; }
        }

        protected internal virtual PSDriveInfo NewDrive(PSDriveInfo drive)
        {
            return drive;
        }

        /// <summary>
        /// When a provider does not override them, ItemExists gives false and the item calls below
        /// do nothing, whereas PowerShell's defaults throw PSNotSupportedException.
        /// </summary>
        protected internal virtual bool ItemExists(string path)
        {
            return false;
        }

        protected internal virtual void GetItem(string path)
        {
        }

        protected internal virtual void GetChildItems(string path, bool recurse)
        {
        }

        protected internal virtual object NewItemDynamicParameters(string path, string itemTypeName, object newItemValue)
        {
            return null;
        }

        protected internal virtual void NewItem(string path, string itemTypeName, object newItemValue)
        {
        }

        protected internal virtual void RemoveItem(string path, bool recurse)
        {
        }

        protected internal virtual void ClearItem(string path)
        {
        }

        protected void WriteItemObject(object item, string path, bool isContainer)
        {
            // isContainer is ignored, and the item is stored raw next to its path; PowerShell
            // wraps it in a PSObject with note properties such as PSPath and PSIsContainer.
            Context.Items.Add(new KeyValuePair<string, object>(path, item));
        }

        protected void WriteError(ErrorRecord errorRecord)
        {
            Context.WriteError(errorRecord);
        }
    }
}
