/*
 * Reflection helpers that turn enum values into display strings and parse strings back into enums.
 * Each lookup finds the field named by the value's ToString, reads an attribute from it, and falls
 * back to the plain name when there is none.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Helpers
{
    public static class EnumExtension
    {
        public static string ToDescription(this Enum en)
        {
            var type = en.GetType();

            // A combined flags value such as "A, B" names no single field, so GetMember returns an
            // empty array and the plain name is returned.
            var memInfo = type.GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DisplayText), false);

                if (attrs.Length > 0)
                    return ((DisplayText)attrs[0]).Text;
            }
            return en.ToString();
        }

        public static T GetAttribute<T>(this Enum value)
            where T : Attribute
        {
            var type = value.GetType();
            var memInfo = type.GetMember(value.ToString());
            if (memInfo.Length == 0)
                return null;
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        public static string GetDisplayAttribute(this Enum value)
        {
            var display = value.GetAttribute<DisplayAttribute>();

            if (display != null)
            {
                return display.Name;
            }
            return value.ToString();
        }

        /// <summary>
        /// Enum Spec Parse
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            // The match ignores case, so "red" and "Red" give the same member; an unknown name
            // throws ArgumentException.
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
