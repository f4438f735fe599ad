// Stand-in for WF4's System.Activities.WorkflowApplication: runs the workflow on the caller's thread until it
// completes or waits on a bookmark; ResumeBookmark carries it on from there the same way.
using System.Collections.Generic;

namespace System.Activities
{
    public enum BookmarkResumptionResult
    {
        Success,
        NotFound
    }

    public sealed class WorkflowApplication
    {
        private readonly Activity workflowDefinition;
        private readonly WorkflowExecutor executor = new WorkflowExecutor();

        public WorkflowApplication(Activity workflowDefinition)
        {
            this.workflowDefinition = workflowDefinition;
        }

        /// <summary>
        /// Runs the workflow on the calling thread and returns only once it completes or waits on a
        /// bookmark. WF4's WorkflowApplication.Run returns at once and, by default, executes the
        /// workflow asynchronously on a thread-pool thread.
        /// </summary>
        public void Run()
        {
            executor.Schedule(workflowDefinition, null, null);
            executor.RunUntilIdle();
        }

        public BookmarkResumptionResult ResumeBookmark(string bookmarkName, object value)
        {
            // This stub answers only Success or NotFound and has already run the resumed work to
            // idle when it returns. WF4 can also answer NotReady, and it carries the resumed
            // workflow on asynchronously.
            return executor.Resume(bookmarkName, value) ? BookmarkResumptionResult.Success : BookmarkResumptionResult.NotFound;
        }
    }

    internal sealed class ActivityInstance
    {
        internal ActivityInstance(WorkflowExecutor executor, Activity activity, ActivityInstance parent, Action<NativeActivityContext> onCompleted)
        {
            Executor = executor;
            Activity = activity;
            Parent = parent;
            OnCompleted = onCompleted;
        }

        internal WorkflowExecutor Executor { get; private set; }
        internal Activity Activity { get; private set; }
        internal ActivityInstance Parent { get; private set; }
        internal Action<NativeActivityContext> OnCompleted { get; private set; }

        // Children and bookmarks of this instance not yet done.
        internal int Pending { get; set; }

        // The variables this instance declares, by name.
        internal Dictionary<string, object> Variables { get; private set; }

        internal void Declare(Variable variable)
        {
            if (Variables == null)
            {
                Variables = new Dictionary<string, object>();
            }
            Variables[variable.Name] = variable.Default;
        }

        internal Dictionary<string, object> FindScope(string variableName)
        {
            for (ActivityInstance scope = this; scope != null; scope = scope.Parent)
            {
                if (scope.Variables != null && scope.Variables.ContainsKey(variableName))
                {
                    return scope.Variables;
                }
            }
            throw new InvalidOperationException("Variable '" + variableName + "' is not declared in scope.");
        }
    }

    internal sealed class WorkflowExecutor
    {
        private readonly Stack<Action> work = new Stack<Action>();
        private readonly Dictionary<string, Action<object>> bookmarks = new Dictionary<string, Action<object>>();

        internal void Schedule(Activity activity, ActivityInstance parent, Action<NativeActivityContext> onCompleted)
        {
            ActivityInstance instance = new ActivityInstance(this, activity, parent, onCompleted);
            if (parent != null)
            {
                parent.Pending++;
            }
            work.Push(() =>
            {
                activity.InternalExecute(instance);
                TryComplete(instance);
            });
        }

        internal void AddBookmark(Bookmark bookmark, BookmarkCallback callback, ActivityInstance instance)
        {
            instance.Pending++;
            bookmarks.Add(bookmark.Name, value =>
            {
                callback(new NativeActivityContext(instance), bookmark, value);
                instance.Pending--;
                TryComplete(instance);
            });
        }

        internal bool Resume(string bookmarkName, object value)
        {
            Action<object> resume;
            if (!bookmarks.TryGetValue(bookmarkName, out resume))
            {
                return false;
            }
            bookmarks.Remove(bookmarkName);
            work.Push(() => resume(value));
            RunUntilIdle();
            return true;
        }

        internal void RunUntilIdle()
        {
            while (work.Count > 0)
            {
                work.Pop()();
            }
        }

        private void TryComplete(ActivityInstance instance)
        {
            ActivityInstance parent = instance.Parent;
            if (instance.Pending > 0 || parent == null)
            {
                return;
            }
            parent.Pending--;
            if (instance.OnCompleted != null)
            {
                instance.OnCompleted(new NativeActivityContext(parent));
            }
            TryComplete(parent);
        }
    }
}
