/*
 * Creates a compiled resource dictionary tied to Styles.xaml. Its constructor fills it by calling
 * InitializeComponent, which is its only step.
 */
#pragma warning disable
#nullable enable
namespace __XamlGeneratedCode__
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Resources\\Styles\\Styles.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class __TypeD6BBE303964194C9:
        global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __TypeD6BBE303964194C9() 
        {
            // Calling InitializeComponent here means the dictionary holds its entries as soon as
            // construction returns, before any lookup.
            this.InitializeComponent();
        }
    }
}
#pragma warning restore
