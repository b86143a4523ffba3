// Stand-in for the API of Mount & Blade II: Bannerlord (TaleWorlds.Library, TaleWorlds.Localization, Helpers).
using System;

namespace TaleWorlds.Library
{
    public static class BasePath
    {
        // The folder that holds Modules/, with a trailing slash.
        public static string Name { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\') + "/";
    }

    public struct Color
    {
        public Color(float red, float green, float blue, float alpha = 1f)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public readonly float Red, Green, Blue, Alpha;
    }

    public static class Colors
    {
        public static readonly Color Red = new Color(1f, 0f, 0f);
    }
}

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        private readonly string _value;

        public TextObject(string value)
        {
            _value = value ?? "";
        }

        // The text without its leading "{=id}" tag.
        public override string ToString()
        {
            int end = _value.IndexOf('}');
            return _value.StartsWith("{=") && end >= 0 ? _value.Substring(end + 1) : _value;
        }
    }
}

namespace Helpers
{
    internal static class HelpersNamespace
    {
    }
}
