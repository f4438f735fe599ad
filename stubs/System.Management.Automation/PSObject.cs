// Stand-in for PowerShell's PSObject: wraps a .NET object and shows its public properties and
// methods by name (the members the hosts, the models and the script runner read).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace System.Management.Automation
{
    public class PSObject
    {
        public PSObject(object obj)
        {
            // A null object gets past this line and then throws NullReferenceException at GetType
            // below; PowerShell's constructor throws ArgumentNullException.
            BaseObject = obj is PSObject wrapped ? wrapped.BaseObject : obj;
            TypeNames = new Collection<string>();
            for (Type type = BaseObject.GetType(); type != null; type = type.BaseType)
            {
                TypeNames.Add(type.FullName);
            }
        }

        public object BaseObject { get; private set; }

        public Collection<string> TypeNames { get; private set; }

        public PSMemberInfoCollection<PSPropertyInfo> Properties
        {
            get
            {
                // Lists only the public, non-indexed instance properties of the base object,
                // rebuilt on each read; PowerShell also lists extended and adapter members such as
                // note properties.
                return new PSMemberInfoCollection<PSPropertyInfo>(BaseObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0).Select(p => new PSPropertyInfo(p, BaseObject)));
            }
        }

        public PSMemberInfoCollection<PSMethodInfo> Methods
        {
            get
            {
                return new PSMemberInfoCollection<PSMethodInfo>(BaseObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => !m.IsSpecialName).GroupBy(m => m.Name).Select(g => new PSMethodInfo(g.Key, g.ToArray(), BaseObject)));
            }
        }

        public static PSObject AsPSObject(object obj)
        {
            return obj as PSObject ?? new PSObject(obj);
        }

        public override bool Equals(object obj)
        {
            return BaseObject.Equals(obj is PSObject other ? other.BaseObject : obj);
        }

        public override int GetHashCode()
        {
            return BaseObject.GetHashCode();
        }

        public override string ToString()
        {
            return BaseObject.ToString();
        }
    }

    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }
    }

    public class PSPropertyInfo : PSMemberInfo
    {
        private readonly PropertyInfo property;
        private readonly object target;

        internal PSPropertyInfo(PropertyInfo property, object target)
        {
            this.property = property;
            this.target = target;
            Name = property.Name;
        }

        public object Value
        {
            get { return property.GetValue(target, null); }
            set { property.SetValue(target, value, null); }
        }
    }

    public class PSMethodInfo : PSMemberInfo
    {
        private readonly MethodInfo[] overloads;
        private readonly object target;

        internal PSMethodInfo(string name, MethodInfo[] overloads, object target)
        {
            Name = name;
            this.overloads = overloads;
            this.target = target;
        }

        // Calls the overload with as many parameters as arguments, converting each argument as
        // PowerShell does (same type, a constructor that takes it, or Convert); failures come back as
        // MethodInvocationException.
        public object Invoke(params object[] arguments)
        {
            // Where several overloads take that many parameters, the first one that reflection
            // returns is called, with no ranking by argument types as PowerShell does.
            MethodInfo method = overloads.FirstOrDefault(m => m.GetParameters().Length == arguments.Length);
            if (method == null)
            {
                throw new MethodException(string.Format("Cannot find an overload for \"{0}\" and the argument count: \"{1}\".", Name, arguments.Length));
            }
            object[] converted = method.GetParameters().Select((p, i) => LanguagePrimitives.ConvertTo(arguments[i], p.ParameterType)).ToArray();
            try
            {
                return method.Invoke(target, converted);
            }
            catch (TargetInvocationException e)
            {
                throw new MethodInvocationException(string.Format("Exception calling \"{0}\" with \"{1}\" argument(s): \"{2}\"", Name, arguments.Length, e.InnerException.Message), e.InnerException);
            }
        }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly List<T> members;

        internal PSMemberInfoCollection(IEnumerable<T> members)
        {
            this.members = members.ToList();
        }

        // Like PowerShell's: the member of that name (any case), or null.
        public T this[string name]
        {
            get { return members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class LanguagePrimitives
    {
        public static object ConvertTo(object valueToConvert, Type resultType)
        {
            object value = valueToConvert is PSObject wrapped ? wrapped.BaseObject : valueToConvert;
            // A null value comes back as null even for a value type, where PowerShell gives the
            // type's default, such as 0 for int.
            if (value == null || resultType.IsInstanceOfType(value))
            {
                return value;
            }
            ConstructorInfo constructor = resultType.GetConstructor(new[] { value.GetType() });
            if (constructor != null)
            {
                return constructor.Invoke(new[] { value });
            }
            if (resultType == typeof(SwitchParameter))
            {
                return new SwitchParameter((bool)ConvertTo(value, typeof(bool)));
            }
            if (resultType.IsEnum)
            {
                return Enum.Parse(resultType, value.ToString(), true);
            }
            // A failed conversion throws Convert's own InvalidCastException or FormatException
            // here, while PowerShell throws PSInvalidCastException.
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(resultType) ?? resultType, Globalization.CultureInfo.InvariantCulture);
        }
    }

    public struct SwitchParameter
    {
        public SwitchParameter(bool isPresent)
        {
            IsPresent = isPresent;
        }

        public bool IsPresent { get; private set; }

        public static implicit operator bool(SwitchParameter switchParameter)
        {
            return switchParameter.IsPresent;
        }
    }

    public sealed class PSCredential
    {
        /// <summary>
        /// A null or empty user name and a null password are kept as they are; PowerShell's
        /// constructor throws for them.
        /// </summary>
        public PSCredential(string userName, Security.SecureString password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }

        public Security.SecureString Password { get; private set; }

        public Net.NetworkCredential GetNetworkCredential()
        {
            return new Net.NetworkCredential(UserName, Password);
        }
    }
}
