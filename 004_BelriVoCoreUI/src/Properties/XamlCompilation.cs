using Xamarin.Forms.Xaml;

// Every page and resource dictionary of the assembly goes through the XAML compiler.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
