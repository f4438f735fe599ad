// Stand-in for WF4's System.Activities.Statements.Sequence: runs its activities in order, with its variables in scope.
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace System.Activities.Statements
{
    [ContentProperty("Activities")]
    public sealed class Sequence : NativeActivity
    {
        public Sequence()
        {
            Activities = new Collection<Activity>();
            Variables = new Collection<Variable>();
        }

        public Collection<Activity> Activities { get; private set; }

        public Collection<Variable> Variables { get; private set; }

        protected override void Execute(NativeActivityContext context)
        {
            foreach (Variable variable in Variables)
            {
                context.DeclareVariable(variable);
            }
            ScheduleFrom(context, 0);
        }

        private void ScheduleFrom(NativeActivityContext context, int index)
        {
            if (index < Activities.Count)
            {
                context.ScheduleActivity(Activities[index], completed => ScheduleFrom(completed, index + 1));
            }
        }
    }
}
