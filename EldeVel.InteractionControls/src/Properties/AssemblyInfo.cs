using System.Windows;

// Theme styles of this assembly's controls (InteractionSlider) stand in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
