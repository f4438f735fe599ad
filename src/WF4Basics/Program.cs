using System;
using System.Activities;
using Workflow4Basics;

namespace WF4Basics
{
    class Program
    {
        static void Main(string[] args)
        {
            WorkflowApplication WFA = new WorkflowApplication(new Workflow1 ());
            // Run returns immediately; the bookmark name resumed below must match the one ReadLine
            // creates.
            WFA.Run();

            //Read a line
            string input = Console.ReadLine();

            //Supply the value to the bookmark
            WFA.ResumeBookmark("ReadLineBookmark", input);

            Console.ReadLine();
        }
    }
}
