using System.Windows;

// Knob and CheckBoxEx override their default style key; their styles live in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
