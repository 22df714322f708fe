using System;
using System.CodeDom.Compiler;

namespace ShurikenNinjaDroid
{
    [GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        public partial class Attribute
        {
        }

        public partial class Drawable
        {
            public const int Icon = 2130837504;

            public const int Splash = 2130837505;

        }

        public partial class String
        {
            public const int ApplicationName = 2130903041;

            public const int Hello = 2130903040;

        }

        public partial class Style
        {
            public const int Theme_Splash = 2130968576;

        }
    }
}
