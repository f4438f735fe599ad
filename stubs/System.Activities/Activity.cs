// Stand-in for WF4's System.Activities: the activity base classes (Activity, Activity<TResult>,
// CodeActivity, NativeActivity), run by WorkflowApplication.
using System.Windows.Markup;

namespace System.Activities
{
    [ContentProperty("Implementation")]
    public abstract class Activity
    {
        // WF4's is a protected Func<Activity>; here a public Activity, as Mono's System.Xaml sets only public members on the root.
        public Activity Implementation { get; set; }

        internal virtual void InternalExecute(ActivityInstance instance)
        {
            if (Implementation != null)
            {
                instance.Executor.Schedule(Implementation, instance, null);
            }
        }
    }

    // An expression: here it gives its value in place instead of being scheduled.
    public abstract class Activity<TResult> : Activity
    {
        internal abstract TResult Evaluate(ActivityContext context);
    }

    public abstract class CodeActivity : Activity
    {
        protected abstract void Execute(CodeActivityContext context);

        internal override void InternalExecute(ActivityInstance instance)
        {
            Execute(new CodeActivityContext(instance));
        }
    }

    public abstract class NativeActivity : Activity
    {
        protected abstract void Execute(NativeActivityContext context);

        protected virtual bool CanInduceIdle
        {
            get
            {
                return false;
            }
        }

        internal bool InternalCanInduceIdle
        {
            get
            {
                return CanInduceIdle;
            }
        }

        internal override void InternalExecute(ActivityInstance instance)
        {
            Execute(new NativeActivityContext(instance));
        }
    }
}
