/*
 * Fills a resource dictionary with named colors. The constructor runs InitializeComponent, which
 * builds each Color from red, green, blue and alpha floats in the 0 to 1 range and then adds it
 * under a string key.
 */
#pragma warning disable
#nullable enable
namespace __XamlGeneratedCode__
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Resources\\Styles\\Colors.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public class __TypeE10249FB80DF2057:
        global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __TypeE10249FB80DF2057() 
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Every Color is created first and added afterwards, in order. Keys with equal values,
        /// such as Delete and ReadyPulseDot, still get separate Color instances.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            global::Microsoft.Maui.Graphics.Color __color = new global::Microsoft.Maui.Graphics.Color(0.91764706f, 0.9529412f, 0.87058824f, 1f);
            global::Microsoft.Maui.Graphics.Color __color1 = new global::Microsoft.Maui.Graphics.Color(0.10980392f, 0.18039216f, 0.0627451f, 1f);
            global::Microsoft.Maui.Graphics.Color __color2 = new global::Microsoft.Maui.Graphics.Color(0.09019608f, 0.20392157f, 0.015686275f, 1f);
            global::Microsoft.Maui.Graphics.Color __color3 = new global::Microsoft.Maui.Graphics.Color(0.7529412f, 0.8666667f, 0.5921569f, 1f);
            global::Microsoft.Maui.Graphics.Color __color4 = new global::Microsoft.Maui.Graphics.Color(0.98039216f, 0.93333334f, 0.85490197f, 1f);
            global::Microsoft.Maui.Graphics.Color __color5 = new global::Microsoft.Maui.Graphics.Color(0.18039216f, 0.13333334f, 0.023529412f, 1f);
            global::Microsoft.Maui.Graphics.Color __color6 = new global::Microsoft.Maui.Graphics.Color(0.25490198f, 0.14117648f, 0.007843138f, 1f);
            global::Microsoft.Maui.Graphics.Color __color7 = new global::Microsoft.Maui.Graphics.Color(0.98039216f, 0.78039217f, 0.45882353f, 1f);
            global::Microsoft.Maui.Graphics.Color __color8 = new global::Microsoft.Maui.Graphics.Color(0.98039216f, 0.9254902f, 0.90588236f, 1f);
            global::Microsoft.Maui.Graphics.Color __color9 = new global::Microsoft.Maui.Graphics.Color(0.18039216f, 0.07058824f, 0.03137255f, 1f);
            global::Microsoft.Maui.Graphics.Color __color10 = new global::Microsoft.Maui.Graphics.Color(0.2901961f, 0.105882354f, 0.047058824f, 1f);
            global::Microsoft.Maui.Graphics.Color __color11 = new global::Microsoft.Maui.Graphics.Color(0.9411765f, 0.6f, 0.48235294f, 1f);
            global::Microsoft.Maui.Graphics.Color __color12 = new global::Microsoft.Maui.Graphics.Color(0.9882353f, 0.92156863f, 0.92156863f, 1f);
            global::Microsoft.Maui.Graphics.Color __color13 = new global::Microsoft.Maui.Graphics.Color(0.18039216f, 0.05882353f, 0.05882353f, 1f);
            global::Microsoft.Maui.Graphics.Color __color14 = new global::Microsoft.Maui.Graphics.Color(0.3137255f, 0.07450981f, 0.07450981f, 1f);
            global::Microsoft.Maui.Graphics.Color __color15 = new global::Microsoft.Maui.Graphics.Color(0.9411765f, 0.58431375f, 0.58431375f, 1f);
            global::Microsoft.Maui.Graphics.Color __color16 = new global::Microsoft.Maui.Graphics.Color(0.8862745f, 0.29411766f, 0.2901961f, 1f);
            global::Microsoft.Maui.Graphics.Color __color17 = new global::Microsoft.Maui.Graphics.Color(0.09411765f, 0.37254903f, 0.64705884f, 1f);
            global::Microsoft.Maui.Graphics.Color __color18 = new global::Microsoft.Maui.Graphics.Color(0.21568628f, 0.5411765f, 0.8666667f, 1f);
            global::Microsoft.Maui.Graphics.Color __color19 = new global::Microsoft.Maui.Graphics.Color(0.05882353f, 0.43137255f, 0.3372549f, 1f);
            global::Microsoft.Maui.Graphics.Color __color20 = new global::Microsoft.Maui.Graphics.Color(0.11372549f, 0.61960787f, 0.45882353f, 1f);
            global::Microsoft.Maui.Graphics.Color __color21 = new global::Microsoft.Maui.Graphics.Color(0.8862745f, 0.29411766f, 0.2901961f, 1f);
            global::Microsoft.Maui.Graphics.Color __color22 = new global::Microsoft.Maui.Graphics.Color(0.9411765f, 0.58431375f, 0.58431375f, 1f);
            global::Microsoft.Maui.Graphics.Color __color23 = new global::Microsoft.Maui.Graphics.Color(0.9098039f, 0.9411765f, 0.98039216f, 1f);
            global::Microsoft.Maui.Graphics.Color __color24 = new global::Microsoft.Maui.Graphics.Color(0.101960786f, 0.16470589f, 0.22745098f, 1f);
            global::Microsoft.Maui.Graphics.Color __color25 = new global::Microsoft.Maui.Graphics.Color(0.9607843f, 0.95686275f, 0.9411765f, 1f);
            global::Microsoft.Maui.Graphics.Color __color26 = new global::Microsoft.Maui.Graphics.Color(0.101960786f, 0.101960786f, 0.09411765f, 1f);
            global::Microsoft.Maui.Graphics.Color __color27 = new global::Microsoft.Maui.Graphics.Color(1f, 1f, 1f, 1f);
            global::Microsoft.Maui.Graphics.Color __color28 = new global::Microsoft.Maui.Graphics.Color(0.14901961f, 0.14901961f, 0.14117648f, 1f);
            global::Microsoft.Maui.Graphics.Color __color29 = new global::Microsoft.Maui.Graphics.Color(0.101960786f, 0.101960786f, 0.09411765f, 1f);
            global::Microsoft.Maui.Graphics.Color __color30 = new global::Microsoft.Maui.Graphics.Color(0.9607843f, 0.95686275f, 0.9411765f, 1f);
            global::Microsoft.Maui.Graphics.Color __color31 = new global::Microsoft.Maui.Graphics.Color(0.41960785f, 0.41568628f, 0.39215687f, 1f);
            global::Microsoft.Maui.Graphics.Color __color32 = new global::Microsoft.Maui.Graphics.Color(0.627451f, 0.627451f, 0.6039216f, 1f);
            global::Microsoft.Maui.Graphics.Color __color33 = new global::Microsoft.Maui.Graphics.Color(0.6117647f, 0.60784316f, 0.58431375f, 1f);
            global::Microsoft.Maui.Graphics.Color __color34 = new global::Microsoft.Maui.Graphics.Color(0.41960785f, 0.41568628f, 0.39215687f, 1f);
            global::Microsoft.Maui.Graphics.Color __color35 = new global::Microsoft.Maui.Graphics.Color(0.8980392f, 0.8901961f, 0.8627451f, 1f);
            global::Microsoft.Maui.Graphics.Color __color36 = new global::Microsoft.Maui.Graphics.Color(0.22745098f, 0.22745098f, 0.21568628f, 1f);
            global::Microsoft.Maui.Graphics.Color __color37 = new global::Microsoft.Maui.Graphics.Color(0.8980392f, 0.8901961f, 0.8627451f, 1f);
            global::Microsoft.Maui.Graphics.Color __color38 = new global::Microsoft.Maui.Graphics.Color(0.22745098f, 0.22745098f, 0.21568628f, 1f);
            global::Microsoft.Maui.Graphics.Color __color39 = new global::Microsoft.Maui.Graphics.Color(0.9411765f, 0.9372549f, 0.9137255f, 1f);
            global::Microsoft.Maui.Graphics.Color __color40 = new global::Microsoft.Maui.Graphics.Color(0.11764706f, 0.11764706f, 0.10980392f, 1f);
            global::Microsoft.Maui.Graphics.Color __color41 = new global::Microsoft.Maui.Graphics.Color(0.9254902f, 0.91764706f, 0.8901961f, 1f);
            global::Microsoft.Maui.Graphics.Color __color42 = new global::Microsoft.Maui.Graphics.Color(0.18039216f, 0.18039216f, 0.17254902f, 1f);
            global::Microsoft.Maui.Graphics.Color __color43 = new global::Microsoft.Maui.Graphics.Color(0.9372549f, 0.62352943f, 0.15294118f, 1f);
            global::Microsoft.Maui.Graphics.Color __color44 = new global::Microsoft.Maui.Graphics.Color(0.98039216f, 0.78039217f, 0.45882353f, 1f);
            global::Microsoft.Maui.Graphics.Color __color45 = new global::Microsoft.Maui.Graphics.Color(0.21568628f, 0.5411765f, 0.8666667f, 1f);
            global::Microsoft.Maui.Graphics.Color __color46 = new global::Microsoft.Maui.Graphics.Color(0.14117648f, 0.14117648f, 0.14117648f, 1f);
            global::Microsoft.Maui.Graphics.Color __color47 = new global::Microsoft.Maui.Graphics.Color(0.9098039f, 0.9411765f, 0.98039216f, 1f);
            global::Microsoft.Maui.Graphics.Color __color48 = new global::Microsoft.Maui.Graphics.Color(0.21568628f, 0.5411765f, 0.8666667f, 1f);
            global::Microsoft.Maui.Graphics.Color __color49 = global::Microsoft.Maui.Graphics.Colors.White;
            global::Microsoft.Maui.Graphics.Color __color50 = global::Microsoft.Maui.Graphics.Colors.Black;
            global::Microsoft.Maui.Graphics.Color __color51 = new global::Microsoft.Maui.Graphics.Color(0.101960786f, 0.101960786f, 0.09411765f, 1f);
            global::Microsoft.Maui.Graphics.Color __color52 = new global::Microsoft.Maui.Graphics.Color(0.050980393f, 0.18039216f, 0.32156864f, 1f);
            global::Microsoft.Maui.Graphics.Color __color53 = new global::Microsoft.Maui.Graphics.Color(0.09411765f, 0.37254903f, 0.64705884f, 1f);
            global::Microsoft.Maui.Graphics.Color __color54 = new global::Microsoft.Maui.Graphics.Color(0.88235295f, 0.88235295f, 0.88235295f, 1f);
            global::Microsoft.Maui.Graphics.Color __color55 = new global::Microsoft.Maui.Graphics.Color(0.78431374f, 0.78431374f, 0.78431374f, 1f);
            global::Microsoft.Maui.Graphics.Color __color56 = new global::Microsoft.Maui.Graphics.Color(0.6745098f, 0.6745098f, 0.6745098f, 1f);
            global::Microsoft.Maui.Graphics.Color __color57 = new global::Microsoft.Maui.Graphics.Color(0.5686275f, 0.5686275f, 0.5686275f, 1f);
            global::Microsoft.Maui.Graphics.Color __color58 = new global::Microsoft.Maui.Graphics.Color(0.43137255f, 0.43137255f, 0.43137255f, 1f);
            global::Microsoft.Maui.Graphics.Color __color59 = new global::Microsoft.Maui.Graphics.Color(0.2509804f, 0.2509804f, 0.2509804f, 1f);
            global::Microsoft.Maui.Graphics.Color __color60 = new global::Microsoft.Maui.Graphics.Color(0.12941177f, 0.12941177f, 0.12941177f, 1f);
            global::Microsoft.Maui.Graphics.Color __color61 = new global::Microsoft.Maui.Graphics.Color(0.078431375f, 0.078431375f, 0.078431375f, 1f);
            global::__XamlGeneratedCode__.__TypeE10249FB80DF2057 __resourceDictionary = this;
            global::Microsoft.Maui.Controls.Internals.NameScope __nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            __resourceDictionary.Add("FreeBg", __color);
            __resourceDictionary.Add("FreeBgDk", __color1);
            __resourceDictionary.Add("FreeTxt", __color2);
            __resourceDictionary.Add("FreeTxtDk", __color3);
            __resourceDictionary.Add("RunningBg", __color4);
            __resourceDictionary.Add("RunningBgDk", __color5);
            __resourceDictionary.Add("RunningTxt", __color6);
            __resourceDictionary.Add("RunningTxtDk", __color7);
            __resourceDictionary.Add("BilledBg", __color8);
            __resourceDictionary.Add("BilledBgDk", __color9);
            __resourceDictionary.Add("BilledTxt", __color10);
            __resourceDictionary.Add("BilledTxtDk", __color11);
            __resourceDictionary.Add("ReadyBg", __color12);
            __resourceDictionary.Add("ReadyBgDk", __color13);
            __resourceDictionary.Add("ReadyTxt", __color14);
            __resourceDictionary.Add("ReadyTxtDk", __color15);
            __resourceDictionary.Add("ReadyPulseDot", __color16);
            __resourceDictionary.Add("Primary", __color17);
            __resourceDictionary.Add("PrimaryDk", __color18);
            __resourceDictionary.Add("Confirm", __color19);
            __resourceDictionary.Add("ConfirmDk", __color20);
            __resourceDictionary.Add("Delete", __color21);
            __resourceDictionary.Add("DeleteDk", __color22);
            __resourceDictionary.Add("AccentBg", __color23);
            __resourceDictionary.Add("AccentBgDk", __color24);
            __resourceDictionary.Add("AppBg", __color25);
            __resourceDictionary.Add("AppBgDk", __color26);
            __resourceDictionary.Add("Surface", __color27);
            __resourceDictionary.Add("SurfaceDk", __color28);
            __resourceDictionary.Add("TxtPrimary", __color29);
            __resourceDictionary.Add("TxtPrimaryDk", __color30);
            __resourceDictionary.Add("TxtSecondary", __color31);
            __resourceDictionary.Add("TxtSecondaryDk", __color32);
            __resourceDictionary.Add("TxtHint", __color33);
            __resourceDictionary.Add("TxtHintDk", __color34);
            __resourceDictionary.Add("Border", __color35);
            __resourceDictionary.Add("BorderDk", __color36);
            __resourceDictionary.Add("BorderClr", __color37);
            __resourceDictionary.Add("BorderClrDk", __color38);
            __resourceDictionary.Add("InputBg", __color39);
            __resourceDictionary.Add("InputBgDk", __color40);
            __resourceDictionary.Add("DividerClr", __color41);
            __resourceDictionary.Add("DividerClrDk", __color42);
            __resourceDictionary.Add("WarnAc", __color43);
            __resourceDictionary.Add("WarnAcDk", __color44);
            __resourceDictionary.Add("PrimaryDark", __color45);
            __resourceDictionary.Add("PrimaryDarkText", __color46);
            __resourceDictionary.Add("Secondary", __color47);
            __resourceDictionary.Add("SecondaryDarkText", __color48);
            __resourceDictionary.Add("White", __color49);
            __resourceDictionary.Add("Black", __color50);
            __resourceDictionary.Add("OffBlack", __color51);
            __resourceDictionary.Add("MidnightBlue", __color52);
            __resourceDictionary.Add("Magenta", __color53);
            __resourceDictionary.Add("Gray100", __color54);
            __resourceDictionary.Add("Gray200", __color55);
            __resourceDictionary.Add("Gray300", __color56);
            __resourceDictionary.Add("Gray400", __color57);
            __resourceDictionary.Add("Gray500", __color58);
            __resourceDictionary.Add("Gray600", __color59);
            __resourceDictionary.Add("Gray900", __color60);
            __resourceDictionary.Add("Gray950", __color61);
        }
    }
}
#pragma warning restore
