using System.Windows.Markup;

// Maps the activities' clr-namespace for XAML readers that resolve types only through XmlnsDefinition (Mono's System.Xaml).
[assembly: XmlnsDefinition("clr-namespace:Workflow4Basics;assembly=Workflow4Basics", "Workflow4Basics")]
