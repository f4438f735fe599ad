/*
 * Native activity that creates the "ReadLineBookmark" bookmark and waits until the host resumes
 * it, then stores the resumed value in Output.
 */
using System.Activities;

namespace Workflow4Basics
{
    public class ReadLine : NativeActivity
    {
        public OutArgument<string> Output { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            context.CreateBookmark("ReadLineBookmark", new BookmarkCallback(OnComplete));
        }

        protected void OnComplete(NativeActivityContext ctx, Bookmark bm, object obj)
        {
            Output.Set(ctx, obj);
        }

        /// <summary>
        /// Returning true permits creating a bookmark, which lets the workflow go idle.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get
            {
                return true;
            }
        }
    }
}
