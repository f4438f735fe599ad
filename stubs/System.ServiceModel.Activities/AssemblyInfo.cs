// Stand-in for WF4's System.ServiceModel.Activities (not in Mono): Workflow1's XAML helper loads it by name;
// the workflow uses none of its types, so it is an empty assembly of that name and version.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
