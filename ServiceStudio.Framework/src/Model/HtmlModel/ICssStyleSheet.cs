/*
 * Describes a CSS style sheet tied to an owner model object: its object and compound keys, a
 * Generation number, and its style definitions and class names. It also exposes several string
 * forms of its content, of which the effective, user and generated forms are settable.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model.HtmlModel
{
    public interface ICssStyleSheet
    {
        ObjectKey Key { get; }

        CompoundKey AbsoluteKey { get; }

        long Generation { get; }

        IEnumerable<CssStyleDefinition> Definitions { get; }
        IEnumerable<string> AllCssClasses { get; }
        ServiceStudio.Model.AbstractObject Owner { get; }
        IEnumerable<string> ReallyAllCssClasses { get; }

        string DesignTimeValue { get; }
        string EffectiveValue { get; set; }
        string UserEffectiveValue { get; set; }
        string GeneratedEffectiveValue { get; set; }

        /// <summary>
        /// Takes a set of class names and a tag name and returns matching definitions lazily as an
        /// IEnumerable.
        /// </summary>
        IEnumerable<CssStyleDefinition> GetDefinitionsEndingInClassesOrTagName(HashSet<string> classes, string tagName);
        PropertyDescriptor CssPropertyDescriptor { get; }
    }
}
