/*
 * Runs Workflow1 with console output captured: Run should print the name prompt and stop at the
 * ReadLineBookmark bookmark, and resuming that bookmark with a name should print a second line
 * containing the name.
 */
using System;
using System.Activities;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WF4Basics;

namespace Workflow.Tests
{
    [TestClass]
    public class Workflow1Tests
    {
        [TestMethod]
        public void AsksTheNameWaitsOnTheBookmarkAndGreetsWithTheResumedName()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                WorkflowApplication application = new WorkflowApplication(new Workflow1());
                application.Run();
                Assert.AreEqual("What is your name?" + Environment.NewLine, output.ToString());

                application.ResumeBookmark("ReadLineBookmark", "Ada");
                // Empty entries are dropped, so the trailing newline adds no line; the prompt and
                // the greeting make two.
                string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                Assert.AreEqual(2, lines.Length);
                StringAssert.Contains(lines[1], "Ada");
            }
            finally
            {
                // Restores the original writer even when an assertion fails, so later tests write
                // to the real console.
                Console.SetOut(console);
            }
        }
    }
}
