// Stand-in for WF4's System.Activities: the name and version Workflow1's XAML helper loads, and the
// XAML namespace of the activities.
using System.Reflection;
using System.Windows.Markup;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/netfx/2009/xaml/activities", "System.Activities")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/netfx/2009/xaml/activities", "System.Activities.Statements")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/netfx/2009/xaml/activities", "System.Activities.Expressions")]
