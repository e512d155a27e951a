using System;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Text shown for an enum member instead of its name (read by EnumExtension.ToDescription).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DisplayText : Attribute
    {
        public DisplayText(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
