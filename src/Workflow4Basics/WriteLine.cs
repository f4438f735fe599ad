/*
 * Code activity that writes its Input argument to the console as one line.
 */
using System;
using System.Activities;

namespace Workflow4Basics
{
    public class WriteLine : CodeActivity
    {
        public InArgument<string> Input { get; set; }

        protected override void Execute( CodeActivityContext context)
        {
            Console.WriteLine(Input.Get(context));
        }
    }
}
