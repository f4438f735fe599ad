// Stand-in for PowerShell's runspace API: a runspace holds the variables, the snap-ins loaded and the
// drives mounted; its pipelines run commands and small scripts through the Engine in this folder.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Host;
using System.Reflection;

namespace System.Management.Automation.Runspaces
{
    public enum RunspaceState
    {
        BeforeOpen,
        Opening,
        Opened,
        Closed,
        Closing,
        Broken,
    }

    public sealed class RunspaceStateInfo
    {
        internal RunspaceStateInfo(RunspaceState state)
        {
            State = state;
        }

        public RunspaceState State { get; private set; }

        public Exception Reason { get; internal set; }
    }

    public sealed class RunspaceStateEventArgs : EventArgs
    {
        internal RunspaceStateEventArgs(RunspaceStateInfo info)
        {
            RunspaceStateInfo = info;
        }

        public RunspaceStateInfo RunspaceStateInfo { get; private set; }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace(null);
        }

        public static Runspace CreateRunspace(PSHost host)
        {
            return new Runspace(host);
        }
    }

    public sealed class Runspace : IDisposable
    {
        internal Runspace(PSHost host)
        {
            Engine = new Engine(host);
            RunspaceConfiguration = new RunspaceConfiguration(Engine);
            SessionStateProxy = new SessionStateProxy(Engine);
            RunspaceStateInfo = new RunspaceStateInfo(RunspaceState.BeforeOpen);
        }

        public event EventHandler<RunspaceStateEventArgs> StateChanged;

        public RunspaceConfiguration RunspaceConfiguration { get; private set; }

        public SessionStateProxy SessionStateProxy { get; private set; }

        public RunspaceStateInfo RunspaceStateInfo { get; private set; }

        internal Engine Engine { get; private set; }

        public void Open()
        {
            // No state check here: opening twice just repeats the Opening and Opened events, while
            // PowerShell throws unless the runspace is still BeforeOpen.
            SetState(RunspaceState.Opening);
            SetState(RunspaceState.Opened);
        }

        public void Close()
        {
            if (RunspaceStateInfo.State == RunspaceState.Opened)
            {
                SetState(RunspaceState.Closing);
                SetState(RunspaceState.Closed);
            }
        }

        public Pipeline CreatePipeline()
        {
            if (RunspaceStateInfo.State != RunspaceState.Opened)
            {
                throw new InvalidOperationException("The runspace is not opened: its state is " + RunspaceStateInfo.State + ".");
            }
            return new Pipeline(this);
        }

        public void Dispose()
        {
            Close();
        }

        private void SetState(RunspaceState state)
        {
            RunspaceStateInfo = new RunspaceStateInfo(state);
            StateChanged?.Invoke(this, new RunspaceStateEventArgs(RunspaceStateInfo));
        }
    }

    public sealed class RunspaceConfiguration
    {
        private readonly Engine engine;

        internal RunspaceConfiguration(Engine engine)
        {
            this.engine = engine;
        }

        // Here a snap-in's name is the name of its assembly (PowerShell looks it up in the registry);
        // its providers and cmdlets become usable by their names and aliases.
        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            // The warning is always null here, and the method returns nothing, whereas PowerShell
            // returns the added snap-in's info.
            warning = null;
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(name);
            }
            catch (Exception e)
            {
                throw new PSSnapInException("The Windows PowerShell snap-in '" + name + "' is not installed on this machine.", e);
            }
            engine.AddSnapIn(assembly);
        }
    }

    public sealed class SessionStateProxy
    {
        private readonly Engine engine;

        internal SessionStateProxy(Engine engine)
        {
            this.engine = engine;
        }

        public void SetVariable(string name, object value)
        {
            engine.Variables[name] = value;
        }

        public object GetVariable(string name)
        {
            object value;
            return engine.Variables.TryGetValue(name, out value) ? value : null;
        }
    }

    public sealed class Pipeline : IDisposable
    {
        private readonly Runspace runspace;
        private readonly PipelineReader<object> error = new PipelineReader<object>();

        internal Pipeline(Runspace runspace)
        {
            this.runspace = runspace;
            Commands = new CommandCollection();
        }

        public CommandCollection Commands { get; private set; }

        // What the commands wrote as non-terminating errors (ErrorRecords in PSObjects).
        public PipelineReader<object> Error
        {
            get { return error; }
        }

        // The commands run one after another; terminating errors come out as exceptions.
        public Collection<PSObject> Invoke()
        {
            // The runspace state is not checked again, and the pipeline can be invoked any number
            // of times; PowerShell throws once the runspace is no longer open or the pipeline has
            // already run.
            Collection<PSObject> output = new Collection<PSObject>();
            foreach (Command command in Commands)
            {
                runspace.Engine.Run(command, output, error.Items);
            }
            return output;
        }

        public void Dispose()
        {
        }
    }

    public sealed class PipelineReader<T>
    {
        internal readonly Queue<T> Items = new Queue<T>();

        public int Count
        {
            get { return Items.Count; }
        }

        // The next item, or the default when there is none.
        public T Read()
        {
            // Never waits: an empty queue gives the default at once, whereas PowerShell's reader
            // blocks until data arrives or the stream is closed.
            return Items.Count > 0 ? Items.Dequeue() : default(T);
        }

        public Collection<T> ReadToEnd()
        {
            Collection<T> all = new Collection<T>(Items.ToList());
            Items.Clear();
            return all;
        }
    }

    public sealed class CommandCollection : Collection<Command>
    {
        public void Add(string command)
        {
            Add(new Command(command));
        }

        public void AddScript(string scriptContents)
        {
            Add(new Command(scriptContents, true));
        }
    }

    public sealed class Command
    {
        public Command(string command)
            : this(command, false)
        {
        }

        public Command(string command, bool isScript)
        {
            CommandText = command;
            IsScript = isScript;
            Parameters = new CommandParameterCollection();
        }

        public string CommandText { get; private set; }

        public bool IsScript { get; private set; }

        public CommandParameterCollection Parameters { get; private set; }

        public override string ToString()
        {
            return CommandText;
        }
    }

    public sealed class CommandParameter
    {
        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public sealed class CommandParameterCollection : Collection<CommandParameter>
    {
        // A parameter without a value is a switch that is set.
        public void Add(string name)
        {
            Add(new CommandParameter(name, null));
        }

        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }
    }
}
