// Stand-in for the PowerShell engine: NOT a PowerShell interpreter. It knows a tiny table of commands
// (the item cmdlets the hosts send, on the snap-ins' providers; new-psdrive; the snap-ins' own
// cmdlets) and splits small scripts: `;` between statements, `cmd -name value ...`, `$a = expr`,
// and expressions `$b`, `$b.P`, `$b.M(args)`. Errors follow PowerShell: a non-terminating error
// goes to the error stream, is dropped (-ErrorAction SilentlyContinue) or stops the command
// (-ErrorAction Stop: ActionPreferenceStopException); an exception of a provider comes out as
// CmdletProviderInvocationException, of a cmdlet as CmdletInvocationException; a failing method call
// in a script goes to the error stream as MethodInvocationException and the script goes on.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation.Host;
using System.Management.Automation.Provider;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    internal sealed class Engine
    {
        /// <summary>
        /// Only these four aliases exist, where PowerShell defines many more; the snap-ins' own
        /// aliases go to the cmdlets table instead.
        /// </summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "dir", "get-childitem" },
            { "mkdir", "new-item" },
            { "rd", "remove-item" },
            { "del", "remove-item" },
        };

        /// <summary>
        /// Each item cmdlet binds only the names listed here plus ErrorAction; PowerShell also
        /// accepts names such as -Filter or -Include and the other common parameters like -Verbose
        /// or -WhatIf, which fail binding here.
        /// </summary>
        private static readonly Dictionary<string, string[]> Commands = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "get-childitem", new[] { "Path", "Recurse" } },
            { "get-item", new[] { "Path" } },
            { "new-item", new[] { "Path", "ItemType", "Value" } },
            { "remove-item", new[] { "Path", "Recurse", "Force", "Confirm" } },
            { "clear-item", new[] { "Path" } },
            { "new-psdrive", new[] { "Name", "PSProvider", "Root", "Credential", "Scope", "Description" } },
        };

        private static readonly Regex Assignment = new Regex(@"^\$(\w+)\s*=\s*(.+)$");
        private static readonly Regex Expression = new Regex(@"^\$(\w+)(?:\.(\w+)(\((.*)\))?)?$");

        private readonly Dictionary<string, NavigationCmdletProvider> providers = new Dictionary<string, NavigationCmdletProvider>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, PSDriveInfo> drives = new Dictionary<string, PSDriveInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Type> cmdlets = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        internal Engine(PSHost host)
        {
            Host = host;
            Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        internal PSHost Host { get; private set; }

        internal Dictionary<string, object> Variables { get; private set; }

        internal void AddSnapIn(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                CmdletProviderAttribute provider = type.GetCustomAttribute<CmdletProviderAttribute>();
                if (provider != null)
                {
                    NavigationCmdletProvider instance = (NavigationCmdletProvider)Activator.CreateInstance(type);
                    instance.ProviderInfo = new ProviderInfo(provider.ProviderName);
                    providers[provider.ProviderName] = instance;
                }
                CmdletAttribute cmdlet = type.GetCustomAttribute<CmdletAttribute>();
                if (cmdlet != null)
                {
                    cmdlets[cmdlet.VerbName + "-" + cmdlet.NounName] = type;
                    foreach (string alias in type.GetCustomAttribute<AliasAttribute>()?.AliasNames ?? new string[0])
                    {
                        cmdlets[alias] = type;
                    }
                }
            }
        }

        internal void Run(Command command, Collection<PSObject> output, Queue<object> errors)
        {
            if (command.IsScript)
            {
                RunScript(command.CommandText, output, errors);
            }
            else
            {
                RunCommand(command.CommandText, command.Parameters, output, errors);
            }
        }

        // The path inside its drive ("container/folder/blob"), or the full local path (drive null).
        internal string Split(string path, out PSDriveInfo drive)
        {
            int colon = path.IndexOf(':');
            if (colon > 0 && drives.TryGetValue(path.Substring(0, colon), out drive))
            {
                return string.Join("/", path.Substring(colon + 1).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries));
            }
            drive = null;
            return System.IO.Path.GetFullPath(path);
        }

        internal NavigationCmdletProvider ProviderOf(PSDriveInfo drive)
        {
            // Any path without a drive made by new-psdrive, a drive letter such as C: included,
            // ends here, where PowerShell would use its FileSystem provider.
            if (drive == null)
            {
                throw new ProviderNotFoundException("Only the snap-ins' cmdlets reach the local file system here.");
            }
            return providers[drive.Provider.Name];
        }

        private void RunCommand(string name, IEnumerable<CommandParameter> parameters, Collection<PSObject> output, Queue<object> errors)
        {
            string canonical;
            Type cmdletType = null;
            string[] known;
            if (!Aliases.TryGetValue(name, out canonical))
            {
                canonical = name;
            }
            if (!Commands.TryGetValue(canonical, out known))
            {
                if (!cmdlets.TryGetValue(name, out cmdletType))
                {
                    throw new CommandNotFoundException("The term '" + name + "' is not recognized as the name of a cmdlet, function, script file, or operable program.");
                }
                known = cmdletType.GetProperties().Where(p => p.IsDefined(typeof(ParameterAttribute))).Select(p => p.Name).ToArray();
            }

            Dictionary<string, object> bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            List<CommandParameter> unbound = new List<CommandParameter>();
            foreach (CommandParameter parameter in parameters)
            {
                string match = Match(parameter.Name, known.Concat(new[] { "ErrorAction" }));
                object value = parameter.Value is PSObject wrapped ? wrapped.BaseObject : parameter.Value;
                if (match == null)
                {
                    unbound.Add(parameter);
                }
                else
                {
                    bound[match] = value ?? true;
                }
            }
            // Only new-item keeps unknown names, as the provider's dynamic parameters, while
            // PowerShell takes dynamic parameters on the other item cmdlets too.
            if (unbound.Count > 0 && !string.Equals(canonical, "new-item", StringComparison.OrdinalIgnoreCase))
            {
                throw new ParameterBindingException("A parameter cannot be found that matches parameter name '" + unbound[0].Name + "'.");
            }

            // Without -ErrorAction the preference is always Continue, since $ErrorActionPreference
            // is not read, unlike PowerShell.
            ActionPreference errorAction = bound.ContainsKey("ErrorAction") ? (ActionPreference)LanguagePrimitives.ConvertTo(bound["ErrorAction"], typeof(ActionPreference)) : ActionPreference.Continue;
            CommandContext context = new CommandContext(this, errorAction, output, errors);
            if (cmdletType != null)
            {
                RunCmdlet(cmdletType, bound, context);
                return;
            }

            string path = bound.ContainsKey("Path") ? (string)bound["Path"] : string.Empty;
            switch (canonical.ToLowerInvariant())
            {
                case "get-childitem":
                    GetChildItems(context, path, bound.ContainsKey("Recurse"));
                    break;
                case "get-item":
                    foreach (PathInfo item in context.Resolve(path, false))
                    {
                        context.Emit(context.Call(item.Drive, p => p.GetItem(item.ProviderPath)));
                    }
                    break;
                case "new-item":
                    NewItem(context, path, name.Equals("mkdir", StringComparison.OrdinalIgnoreCase) ? "Directory" : bound.ContainsKey("ItemType") ? bound["ItemType"].ToString() : null, bound.ContainsKey("Value") ? bound["Value"] : null, unbound);
                    break;
                case "remove-item":
                    foreach (PathInfo item in context.Resolve(path, false))
                    {
                        if (!bound.ContainsKey("Confirm") || Confirm(item.Path))
                        {
                            context.Call(item.Drive, p => p.RemoveItem(item.ProviderPath, bound.ContainsKey("Recurse")));
                        }
                    }
                    break;
                case "clear-item":
                    foreach (PathInfo item in context.Resolve(path, false))
                    {
                        context.Call(item.Drive, p => p.ClearItem(item.ProviderPath));
                    }
                    break;
                case "new-psdrive":
                    NewDrive(context, bound);
                    break;
            }
        }

        private void RunCmdlet(Type cmdletType, Dictionary<string, object> bound, CommandContext context)
        {
            Cmdlet cmdlet = (Cmdlet)Activator.CreateInstance(cmdletType);
            cmdlet.Context = context;
            foreach (PropertyInfo property in cmdletType.GetProperties().Where(p => p.IsDefined(typeof(ParameterAttribute))))
            {
                if (bound.ContainsKey(property.Name))
                {
                    property.SetValue(cmdlet, LanguagePrimitives.ConvertTo(bound[property.Name], property.PropertyType));
                }
                else if (property.GetCustomAttribute<ParameterAttribute>().Mandatory)
                {
                    throw new ParameterBindingException("Missing an argument for the mandatory parameter '" + property.Name + "'.");
                }
            }
            try
            {
                cmdlet.Process();
            }
            catch (Exception e) when (!(e is ActionPreferenceStopException))
            {
                throw new CmdletInvocationException(e.Message, e);
            }
        }

        private static void GetChildItems(CommandContext context, string path, bool recurse)
        {
            PSDriveInfo drive;
            string inner = context.Engine.Split(path, out drive);
            string leaf = CommandContext.Leaf(inner);
            bool filter = drive != null && WildcardPattern.ContainsWildcardCharacters(leaf);
            WildcardPattern pattern = new WildcardPattern(filter ? leaf : "*");
            foreach (PathInfo item in context.Resolve(filter ? drive.Name + ":" + inner.Substring(0, inner.Length - leaf.Length) : path, false))
            {
                context.Emit(context.Call(item.Drive, p => p.GetChildItems(item.ProviderPath, recurse)).Where(i => pattern.IsMatch(CommandContext.Leaf(i.Key))));
            }
        }

        private static void NewItem(CommandContext context, string path, string itemType, object value, List<CommandParameter> dynamicParameters)
        {
            PSDriveInfo drive;
            string inner = context.Engine.Split(path, out drive);
            object values = null;
            context.Call(drive, p => values = p.NewItemDynamicParameters(inner, itemType, value));
            foreach (CommandParameter parameter in dynamicParameters)
            {
                PropertyInfo property = values?.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals(Match(parameter.Name, new[] { p.Name }), StringComparison.OrdinalIgnoreCase));
                if (property == null)
                {
                    throw new ParameterBindingException("A parameter cannot be found that matches parameter name '" + parameter.Name + "'.");
                }
                property.SetValue(values, LanguagePrimitives.ConvertTo(parameter.Value ?? true, property.PropertyType));
            }
            context.Emit(context.Call(drive, p =>
            {
                p.DynamicParameterValues = values;
                p.NewItem(inner, itemType, value);
            }));
        }

        private void NewDrive(CommandContext context, Dictionary<string, object> bound)
        {
            NavigationCmdletProvider provider;
            if (!providers.TryGetValue(bound["PSProvider"].ToString(), out provider))
            {
                throw new ProviderNotFoundException("Cannot find a provider with the name '" + bound["PSProvider"] + "'.");
            }
            PSDriveInfo drive = new PSDriveInfo(bound["Name"].ToString(), provider.ProviderInfo, bound["Root"].ToString(), bound.ContainsKey("Description") ? bound["Description"].ToString() : null, bound.ContainsKey("Credential") ? (PSCredential)bound["Credential"] : null);
            PSDriveInfo made = null;
            context.Call(drive, p => made = p.NewDrive(drive));
            if (made != null)
            {
                drives[made.Name] = made;
                context.Output.Add(new PSObject(made));
            }
        }

        private bool Confirm(string target)
        {
            Collection<ChoiceDescription> choices = new Collection<ChoiceDescription> { new ChoiceDescription("&Yes"), new ChoiceDescription("&No") };
            // Only Yes and No are offered, where PowerShell also offers Yes to All, No to All and
            // Suspend; with no host UI the removal goes ahead.
            return Host?.UI == null || Host.UI.PromptForChoice("Confirm", "Are you sure you want to perform this action?\nPerforming operation \"Remove Item\" on Target \"" + target + "\".", choices, 0) == 0;
        }

        // The parameter that the name stands for: the same name or the one name that it starts.
        private static string Match(string name, IEnumerable<string> known)
        {
            string exact = known.FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (exact != null)
            {
                return exact;
            }
            string[] prefixed = known.Where(k => k.StartsWith(name, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (prefixed.Length > 1)
            {
                throw new ParameterBindingException("Parameter cannot be processed because the parameter name '" + name + "' is ambiguous.");
            }
            return prefixed.FirstOrDefault();
        }

        private void RunScript(string script, Collection<PSObject> output, Queue<object> errors)
        {
            foreach (string statement in SplitOutside(script, c => c == ';'))
            {
                string text = statement.Trim();
                if (text.Length == 0)
                {
                    continue;
                }
                if (!text.StartsWith("$", StringComparison.Ordinal))
                {
                    // A failing command is not caught here, so an unknown command or a binding
                    // error ends the whole script, whereas in PowerShell such errors end only the
                    // statement and the next one runs.
                    List<CommandParameter> parameters = ParseCommand(text, out string name);
                    RunCommand(name, parameters, output, errors);
                    continue;
                }
                try
                {
                    Match assignment = Assignment.Match(text);
                    if (assignment.Success)
                    {
                        // The right side is only an expression, so "$a = dir x:" stores the text
                        // "dir x:" rather than the command's output, unlike PowerShell.
                        Variables[assignment.Groups[1].Value] = Evaluate(assignment.Groups[2].Value.Trim());
                        continue;
                    }
                    object value = Evaluate(text);
                    IEnumerable items = value is IEnumerable && !(value is string) ? (IEnumerable)value : new[] { value };
                    foreach (object item in items)
                    {
                        if (item != null)
                        {
                            output.Add(PSObject.AsPSObject(item));
                        }
                    }
                }
                catch (RuntimeException e) when (!(e is ActionPreferenceStopException))
                {
                    errors.Enqueue(new PSObject(e.ErrorRecord));
                }
            }
        }

        private List<CommandParameter> ParseCommand(string text, out string name)
        {
            List<string> tokens = SplitOutside(text, char.IsWhiteSpace).Where(t => t.Length > 0).ToList();
            name = tokens[0];
            List<CommandParameter> parameters = new List<CommandParameter>();
            for (int i = 1; i < tokens.Count; i++)
            {
                if (!tokens[i].StartsWith("-", StringComparison.Ordinal))
                {
                    throw new ParseException("This engine takes named parameters only: '" + tokens[i] + "'.");
                }
                bool hasValue = i + 1 < tokens.Count && !tokens[i + 1].StartsWith("-", StringComparison.Ordinal);
                // A token without a leading dash is refused, where PowerShell binds it by
                // position, so "dir x:" must be written "dir -Path x:".
                parameters.Add(new CommandParameter(tokens[i].Substring(1), hasValue ? Value(tokens[++i]) : null));
            }
            return parameters;
        }

        private object Evaluate(string text)
        {
            Match expression = Expression.Match(text);
            if (!expression.Success)
            {
                return Value(text);
            }
            object target;
            Variables.TryGetValue(expression.Groups[1].Value, out target);
            string member = expression.Groups[2].Value;
            if (member.Length == 0)
            {
                return target;
            }
            bool isCall = expression.Groups[3].Success;
            if (target == null)
            {
                if (isCall)
                {
                    throw new RuntimeException("You cannot call a method on a null-valued expression.");
                }
                return null;
            }
            PSObject wrapped = PSObject.AsPSObject(target);
            if (!isCall)
            {
                return wrapped.Properties[member]?.Value;
            }
            PSMethodInfo method = wrapped.Methods[member];
            if (method == null)
            {
                throw new MethodException("Method invocation failed because [" + wrapped.BaseObject.GetType().FullName + "] doesn't contain a method named '" + member + "'.");
            }
            return method.Invoke(SplitOutside(expression.Groups[4].Value, c => c == ',').Where(a => a.Trim().Length > 0).Select(a => Value(a.Trim())).ToArray());
        }

        // A token's value: a quoted string, a variable, a number, or else the bare word.
        private object Value(string token)
        {
            int number;
            // Double-quoted text is taken as it stands, with no expansion of $name inside it as
            // PowerShell does.
            if (token.Length >= 2 && (token[0] == '"' || token[0] == '\'') && token[token.Length - 1] == token[0])
            {
                return token.Substring(1, token.Length - 2);
            }
            if (token.StartsWith("$", StringComparison.Ordinal))
            {
                object value;
                return Variables.TryGetValue(token.Substring(1), out value) ? value : null;
            }
            // Only whole numbers that fit an int become numbers: "1.5" or "10GB" stay strings, and
            // $true, $false and $null give null unless such variables were set.
            return int.TryParse(token, out number) ? (object)number : token;
        }

        private static List<string> SplitOutside(string text, Func<char, bool> isSeparator)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            char quote = '\0';
            // Backtick escapes are not handled, and a doubled quote inside a string is kept twice
            // instead of standing for one quote.
            foreach (char c in text)
            {
                if (quote == '\0' && isSeparator(c))
                {
                    parts.Add(part.ToString());
                    part.Clear();
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    quote = quote == '\0' ? c : quote == c ? '\0' : quote;
                }
                part.Append(c);
            }
            parts.Add(part.ToString());
            return parts;
        }
    }

    internal sealed class CommandContext
    {
        private readonly ActionPreference errorAction;
        private readonly Queue<object> errors;

        internal CommandContext(Engine engine, ActionPreference errorAction, Collection<PSObject> output, Queue<object> errors)
        {
            Engine = engine;
            this.errorAction = errorAction;
            Output = output;
            this.errors = errors;
        }

        internal Engine Engine { get; private set; }

        internal Collection<PSObject> Output { get; private set; }

        internal List<KeyValuePair<string, object>> Items { get; private set; }

        internal void WriteError(ErrorRecord errorRecord)
        {
            if (errorAction == ActionPreference.Stop)
            {
                throw new ActionPreferenceStopException(errorRecord);
            }
            // Every preference other than Stop and SilentlyContinue queues the error, where
            // PowerShell prompts for Inquire and drops the error for Ignore.
            if (errorAction != ActionPreference.SilentlyContinue)
            {
                errors.Enqueue(new PSObject(errorRecord));
            }
        }

        internal void Emit(IEnumerable<KeyValuePair<string, object>> items)
        {
            foreach (KeyValuePair<string, object> item in items)
            {
                // Only the bare object is output, without the PSPath, PSParentPath, PSChildName,
                // PSDrive, PSProvider and PSIsContainer notes that PowerShell attaches to provider
                // items.
                Output.Add(PSObject.AsPSObject(item.Value));
            }
        }

        // Runs one call of the drive's provider and gives back the items that it wrote.
        internal List<KeyValuePair<string, object>> Call(PSDriveInfo drive, Action<NavigationCmdletProvider> action)
        {
            NavigationCmdletProvider provider = Engine.ProviderOf(drive);
            List<KeyValuePair<string, object>> items = Items = new List<KeyValuePair<string, object>>();
            provider.Context = this;
            provider.Drive = drive;
            provider.DynamicParameterValues = null;
            try
            {
                action(provider);
            }
            catch (Exception e) when (!(e is ActionPreferenceStopException))
            {
                throw new CmdletProviderInvocationException(e.Message, e);
            }
            return items;
        }

        internal Collection<PathInfo> Resolve(string path, bool throwIfMissing)
        {
            PSDriveInfo drive;
            string inner = Engine.Split(path, out drive);
            Collection<PathInfo> found = new Collection<PathInfo>();
            if (drive != null && WildcardPattern.ContainsWildcardCharacters(inner))
            {
                // A part with wildcards stands for the children that match it; the other parts must exist.
                List<string> paths = new List<string> { string.Empty };
                foreach (string part in inner.Split('/'))
                {
                    WildcardPattern pattern = new WildcardPattern(part);
                    paths = WildcardPattern.ContainsWildcardCharacters(part)
                        ? paths.SelectMany(p => Call(drive, provider => provider.GetChildItems(p, false))).Select(i => i.Key).Where(k => pattern.IsMatch(Leaf(k))).ToList()
                        : paths.Select(p => p.Length == 0 ? part : p + "/" + part).Where(p => Exists(drive, p)).ToList();
                }
                foreach (string each in paths)
                {
                    found.Add(new PathInfo(drive, drive.Name + ":" + each, each));
                }
                return found;
            }
            if (drive == null ? File.Exists(inner) || Directory.Exists(inner) : Exists(drive, inner))
            {
                found.Add(new PathInfo(drive, path, inner));
                return found;
            }
            ItemNotFoundException missing = new ItemNotFoundException("Cannot find path '" + path + "' because it does not exist.");
            if (throwIfMissing)
            {
                throw missing;
            }
            WriteError(new ErrorRecord(missing, "PathNotFound", ErrorCategory.ObjectNotFound, path));
            return found;
        }

        internal static string Leaf(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        private bool Exists(PSDriveInfo drive, string path)
        {
            bool exists = false;
            Call(drive, p => exists = p.ItemExists(path));
            return exists;
        }
    }

    public sealed class WildcardPattern
    {
        private readonly Regex regex;

        public WildcardPattern(string pattern)
        {
            // Only * and ? are wildcards here and matching always ignores case, while PowerShell's
            // WildcardPattern also knows [ ] sets and backtick escapes and is case-sensitive
            // unless WildcardOptions.IgnoreCase is given.
            regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        public static bool ContainsWildcardCharacters(string pattern)
        {
            // Brackets do not count here, unlike PowerShell, where [ and ] also mark a wildcard
            // pattern.
            return pattern.IndexOfAny(new[] { '*', '?' }) >= 0;
        }

        public bool IsMatch(string input)
        {
            return regex.IsMatch(input);
        }
    }
}
