// Stand-in for PowerShell's host interfaces: what a hosting program gives the engine (its name,
// cultures, and the user interface that the engine asks to confirm actions and shows lines on).
using System.Collections.ObjectModel;
using System.Globalization;

namespace System.Management.Automation.Host
{
    public abstract class PSHost
    {
        public abstract string Name { get; }

        public abstract Version Version { get; }

        public abstract Guid InstanceId { get; }

        public abstract PSHostUserInterface UI { get; }

        public abstract CultureInfo CurrentCulture { get; }

        public abstract CultureInfo CurrentUICulture { get; }

        public abstract void SetShouldExit(int exitCode);

        public abstract void EnterNestedPrompt();

        public abstract void ExitNestedPrompt();

        public abstract void NotifyBeginApplication();

        public abstract void NotifyEndApplication();
    }

    public abstract class PSHostUserInterface
    {
        public abstract void WriteLine(string value);

        public abstract void WriteErrorLine(string value);

        public abstract int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice);
    }

    public sealed class ChoiceDescription
    {
        public ChoiceDescription(string label)
        {
            Label = label;
        }

        public string Label { get; private set; }
    }
}
