// Stand-in for PowerShell's error records, action preferences and the exception types that the
// engine throws (as PowerShell names them, so that callers can catch or expect them).
namespace System.Management.Automation
{
    /// <summary>
    /// Holds only five of PowerShell's error categories, and their numbers differ from
    /// PowerShell's, so only the names match.
    /// </summary>
    public enum ErrorCategory
    {
        NotSpecified,
        InvalidArgument,
        InvalidOperation,
        ObjectNotFound,
        ResourceExists,
    }

    /// <summary>
    /// The four values keep PowerShell's numbers 0 to 3, but Ignore and the later values that
    /// PowerShell has are absent.
    /// </summary>
    public enum ActionPreference
    {
        SilentlyContinue,
        Stop,
        Continue,
        Inquire,
    }

    public class ErrorRecord
    {
        /// <summary>
        /// A null exception is stored as is, and ToString then throws NullReferenceException;
        /// PowerShell's constructor throws ArgumentNullException for it.
        /// </summary>
        public ErrorRecord(Exception exception, string errorId, ErrorCategory errorCategory, object targetObject)
        {
            Exception = exception;
            FullyQualifiedErrorId = errorId;
            Category = errorCategory;
            TargetObject = targetObject;
        }

        public Exception Exception { get; private set; }

        public string FullyQualifiedErrorId { get; private set; }

        public ErrorCategory Category { get; private set; }

        public object TargetObject { get; private set; }

        public override string ToString()
        {
            return Exception.Message;
        }
    }

    public class RuntimeException : SystemException
    {
        private ErrorRecord errorRecord;

        public RuntimeException()
        {
        }

        public RuntimeException(string message)
            : base(message)
        {
        }

        public RuntimeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public RuntimeException(string message, Exception innerException, ErrorRecord errorRecord)
            : base(message, innerException)
        {
            this.errorRecord = errorRecord;
        }

        public virtual ErrorRecord ErrorRecord
        {
            // The record built here holds this exception itself, with the type's name as its id;
            // PowerShell wraps the exception in a ParentContainsErrorRecordException instead.
            get { return errorRecord ?? (errorRecord = new ErrorRecord(this, GetType().Name, ErrorCategory.NotSpecified, null)); }
        }
    }

    public class CmdletInvocationException : RuntimeException
    {
        public CmdletInvocationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class CmdletProviderInvocationException : CmdletInvocationException
    {
        public CmdletProviderInvocationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ActionPreferenceStopException : RuntimeException
    {
        public ActionPreferenceStopException(ErrorRecord error)
            : base("The running command stopped because the preference variable \"ErrorActionPreference\" or common parameter is set to Stop: " + error.Exception.Message, error.Exception, error)
        {
        }
    }

    public class MethodException : RuntimeException
    {
        public MethodException(string message)
            : base(message)
        {
        }

        public MethodException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class MethodInvocationException : MethodException
    {
        public MethodInvocationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException(string message)
            : base(message)
        {
        }
    }

    public class CommandNotFoundException : RuntimeException
    {
        public CommandNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class ParseException : RuntimeException
    {
        public ParseException(string message)
            : base(message)
        {
        }
    }

    public class ItemNotFoundException : RuntimeException
    {
        public ItemNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class DriveNotFoundException : RuntimeException
    {
        public DriveNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class ProviderNotFoundException : RuntimeException
    {
        public ProviderNotFoundException(string message)
            : base(message)
        {
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class PSSnapInException : RuntimeException
    {
        public PSSnapInException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
