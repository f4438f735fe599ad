// Stand-in for WF4's System.Activities.Expressions.Literal<T>: a constant argument value.
namespace System.Activities.Expressions
{
    public sealed class Literal<T> : Activity<T>
    {
        public T Value { get; set; }

        internal override T Evaluate(ActivityContext context)
        {
            return Value;
        }
    }
}
