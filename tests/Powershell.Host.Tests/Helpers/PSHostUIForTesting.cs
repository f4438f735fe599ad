using System;
using System.Collections.ObjectModel;
using System.Management.Automation.Host;

namespace Microsoft.Samples.WindowsAzureMmc.Powershell.Host.Tests.Helpers
{
    /// <summary>
    /// User interface of the host under test: lines go to the console, and every confirmation
    /// is answered with its default choice.
    /// </summary>
    public class PSHostUIForTesting : PSHostUserInterface
    {
        public override void WriteLine(string value)
        {
            Console.WriteLine(value);
        }

        public override void WriteErrorLine(string value)
        {
            Console.Error.WriteLine(value);
        }

        /// <summary>
        /// Returning the default choice answers every confirmation at once, so a cmdlet that asks
        /// never waits on a user during a test.
        /// </summary>
        public override int PromptForChoice(string caption, string message, Collection<ChoiceDescription> choices, int defaultChoice)
        {
            return defaultChoice;
        }
    }
}
