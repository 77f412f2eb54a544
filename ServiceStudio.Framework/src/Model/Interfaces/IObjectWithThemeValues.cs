/*
 * Contract for objects that store theme values: add or update a value by theme property, look one
 * up by name as a string, and enumerate the style values.
 */
using ServiceStudio.Framework.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithThemeValues : IObject
    {
        void AddOrUpdateThemeValue(ThemeProperty prop, string value);
        
        string TryToGetThemeValue(string name);

        System.Collections.Generic.IEnumerable<AbstractThemeValues> ThemeStyleValues { get; }

    }
}
