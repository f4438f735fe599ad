// Stand-in for WF4's Microsoft.VisualBasic.Activities.VisualBasicValue<TResult>: of Visual Basic expressions,
// only a variable's name, whose value is read from the enclosing scopes.
using System.Activities;

namespace Microsoft.VisualBasic.Activities
{
    public sealed class VisualBasicValue<TResult> : Activity<TResult>
    {
        public VisualBasicValue(string expressionText)
        {
            ExpressionText = expressionText;
        }

        public string ExpressionText { get; set; }

        internal override TResult Evaluate(ActivityContext context)
        {
            return (TResult)context.Instance.FindScope(ExpressionText)[ExpressionText];
        }
    }
}
