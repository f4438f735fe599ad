// Stand-in for WF4's System.Activities: variables, and the In/Out arguments that XAML writes as text:
// "What is your name?" (a literal) or "[name]" (an expression naming a variable in scope).
using System.ComponentModel;
using System.Globalization;
using Microsoft.VisualBasic.Activities;

namespace System.Activities
{
    public enum VariableModifiers
    {
        None
    }

    public abstract class Variable
    {
        public string Name { get; set; }

        /// <summary>
        /// modifiers is ignored in this stub, unlike WF4, which keeps it in the variable's
        /// Modifiers property.
        /// </summary>
        public static Variable Create(string name, Type type, VariableModifiers modifiers)
        {
            Variable variable = (Variable)Activator.CreateInstance(typeof(Variable<>).MakeGenericType(type));
            variable.Name = name;
            return variable;
        }

        internal abstract object Default { get; }
    }

    public sealed class Variable<T> : Variable
    {
        /// <summary>
        /// A variable always starts at default(T) here, while WF4's Variable&lt;T&gt; can take its
        /// starting value from a Default expression.
        /// </summary>
        internal override object Default
        {
            get
            {
                return default(T);
            }
        }
    }

    [TypeDescriptionProvider(typeof(ArgumentDescriptionProvider))]
    public sealed class InArgument<T>
    {
        public Activity<T> Expression { get; set; }

        public T Get(ActivityContext context)
        {
            return Expression == null ? default(T) : Expression.Evaluate(context);
        }
    }

    [TypeDescriptionProvider(typeof(ArgumentDescriptionProvider))]
    public sealed class OutArgument<T>
    {
        internal string VariableName { get; set; }

        public void Set(ActivityContext context, object value)
        {
            if (VariableName != null)
            {
                context.Instance.FindScope(VariableName)[VariableName] = (T)value;
            }
        }
    }

    // Mono's System.Xaml takes an argument's converter from TypeDescriptor; this one knows the argument's T.
    internal sealed class ArgumentDescriptionProvider : TypeDescriptionProvider
    {
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new ArgumentDescriptor(objectType);
        }

        private sealed class ArgumentDescriptor : CustomTypeDescriptor
        {
            private readonly Type argumentType;

            public ArgumentDescriptor(Type argumentType)
            {
                this.argumentType = argumentType;
            }

            public override TypeConverter GetConverter()
            {
                Type converter = argumentType.GetGenericTypeDefinition() == typeof(InArgument<>) ? typeof(InArgumentConverter<>) : typeof(OutArgumentConverter<>);
                return (TypeConverter)Activator.CreateInstance(converter.MakeGenericType(argumentType.GetGenericArguments()));
            }
        }
    }

    internal abstract class ArgumentConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        // The variable named between [ and ], or null for a literal; other Visual Basic expressions are not supported.
        protected static string VariableName(string text)
        {
            if (!text.StartsWith("[") || !text.EndsWith("]"))
            {
                return null;
            }
            string name = text.Substring(1, text.Length - 2).Trim();
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    throw new NotSupportedException("Only a variable name is supported as an expression, not '" + text + "'.");
                }
            }
            return name;
        }
    }

    internal sealed class InArgumentConverter<T> : ArgumentConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = (string)value;
            string name = VariableName(text);
            if (name != null)
            {
                return new InArgument<T> { Expression = new VisualBasicValue<T>(name) };
            }
            return new InArgument<T> { Expression = new Expressions.Literal<T> { Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text) } };
        }
    }

    internal sealed class OutArgumentConverter<T> : ArgumentConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = VariableName((string)value);
            if (name == null)
            {
                throw new FormatException("An OutArgument needs a variable name in brackets, not '" + value + "'.");
            }
            return new OutArgument<T> { VariableName = name };
        }
    }
}
