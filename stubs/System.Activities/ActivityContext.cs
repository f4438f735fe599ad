// Stand-in for WF4's System.Activities: the contexts an activity runs with, and bookmarks.
namespace System.Activities
{
    public delegate void BookmarkCallback(NativeActivityContext context, Bookmark bookmark, object value);

    public class Bookmark
    {
        /// <summary>
        /// Unlike WF4's Bookmark, which throws on a null or empty name, this stub accepts any name.
        /// </summary>
        public Bookmark(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class ActivityContext
    {
        internal ActivityContext(ActivityInstance instance)
        {
            Instance = instance;
        }

        internal ActivityInstance Instance { get; private set; }
    }

    public sealed class CodeActivityContext : ActivityContext
    {
        internal CodeActivityContext(ActivityInstance instance) : base(instance)
        {
        }
    }

    public class NativeActivityContext : ActivityContext
    {
        internal NativeActivityContext(ActivityInstance instance) : base(instance)
        {
        }

        public Bookmark CreateBookmark(string name, BookmarkCallback callback)
        {
            if (!((NativeActivity)Instance.Activity).InternalCanInduceIdle)
            {
                throw new InvalidOperationException("Activity '" + Instance.Activity.GetType().Name + "' creates a bookmark but its CanInduceIdle is false.");
            }
            Bookmark bookmark = new Bookmark(name);
            Instance.Executor.AddBookmark(bookmark, callback, Instance);
            return bookmark;
        }

        /// <summary>
        /// Internal here; WF4's ScheduleActivity is public and takes a CompletionCallback.
        /// </summary>
        internal void ScheduleActivity(Activity activity, Action<NativeActivityContext> onCompleted)
        {
            Instance.Executor.Schedule(activity, Instance, onCompleted);
        }

        internal void DeclareVariable(Variable variable)
        {
            Instance.Declare(variable);
        }
    }
}
