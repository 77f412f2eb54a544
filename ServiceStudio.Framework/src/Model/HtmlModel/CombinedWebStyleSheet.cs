/*
 * Presents the stylesheets returned by a widget owner's GetWebStyleSheets(true) as one read-only
 * stylesheet. Definitions and text values are built from each sheet in turn, while the class-name
 * lists are merged, deduplicated, sorted and cached. Both caches are checked against Generation,
 * which is the higher of the owner's view generation at construction and every sheet's own
 * generation. A newer generation in any sheet therefore rebuilds a cache on its next read. Every
 * setter throws, so the combined view cannot be written through.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

#endregion

namespace ServiceStudio.Model.HtmlModel
{
    /// <summary>
    /// This class calculates the CSS styles that apply to an HTML widget by combining all CSS styles of all stylesheets specified in the styleSheets property of the widget or its parents.
    /// </summary>
    public sealed class CombinedWebStyleSheet : ICssStyleSheet
    {
        /// <summary>
        /// Shared instance with no owner and no sheets: its Generation is 0, and Definitions and
        /// both class lists come back empty.
        /// </summary>
        public static readonly CombinedWebStyleSheet Empty = new();

        readonly IEnumerable<ICssStyleSheet> webStyleSheets;
        /// <summary>
        /// Owner's view generation when the sheet list was read; Generation never drops below it.
        /// </summary>
        readonly long creationGeneration;
        readonly IWebWidgetOwner owner;
        /// <summary>
        /// Generation recorded when allCssClasses was last built; any difference from the current
        /// Generation forces a rebuild.
        /// </summary>
        long allCssClassesGeneration;
        IEnumerable<string> allCssClasses;
        /// <summary>
        /// Same stamp for the reallyAllCssClasses cache, kept apart so each list is rebuilt only
        /// when it is read.
        /// </summary>
        long reallyAllCssClassesGeneration;
        IEnumerable<string> reallyAllCssClasses;

        /// <summary>
        /// Private constructor to just create the Empty instance.
        /// </summary>
        CombinedWebStyleSheet() => webStyleSheets = Enumerable.Empty<ICssStyleSheet>();

        /// <summary>
        /// Creates a new instance of the combined CSS view of a widget owner.
        /// </summary>
        /// <param name="owner">The widget owner</param>
        public CombinedWebStyleSheet(IWebWidgetOwner owner)
        {
            creationGeneration = owner.AsAbstractObject.ViewGeneration;
            webStyleSheets = owner.GetWebStyleSheets(true);
            this.owner = owner;
        }

        public IEnumerable<ICssStyleSheet> WebStyleSheets => webStyleSheets;

        public long CreationGeneration => creationGeneration;

        /// <summary>
        /// Example: creation generation 5 and sheets at 3 and 8 give 8; with no sheets the result
        /// is 5, since Max on an empty sequence would throw.
        /// </summary>
        public long Generation => Math.Max(creationGeneration, WebStyleSheets.Any() ? WebStyleSheets.Max(s => s.Generation) : 0);


        public IEnumerable<CssStyleDefinition> Definitions
        {
            get { return WebStyleSheets.SelectMany(s => s.Definitions); }
        }

        public IEnumerable<CssStyleDefinition> GetDefinitionsEndingInClassesOrTagName(HashSet<string> classes, string tagName)
        {
            return WebStyleSheets.SelectMany(s => s.GetDefinitionsEndingInClassesOrTagName(classes, tagName));
        }

        public IEnumerable<string> AllCssClasses
        {
            get
            {
                if(allCssClasses == null || allCssClassesGeneration != Generation)
                {
                    // A sheet whose Owner is this view's owner adds its ReallyAllCssClasses; any
                    // other sheet adds only its AllCssClasses.
                    allCssClasses = WebStyleSheets.SelectMany(stylesheet => stylesheet.Owner == owner ? stylesheet.ReallyAllCssClasses : stylesheet.AllCssClasses)
                       .Distinct()
                       .OrderBy(cssClass => cssClass)
                       .ToArray();
                    // Generation is read again here, so the stamp reflects the sheets as they are
                    // after the rebuild.
                    allCssClassesGeneration = Generation;
                }

                return allCssClasses;
            }
        }

        public IEnumerable<string> ReallyAllCssClasses
        {
            get
            {
                if(reallyAllCssClasses == null || reallyAllCssClassesGeneration != Generation)
                {
                    // Every sheet adds its full class list whatever its owner; for example {b,a}
                    // and {a,c} give [a,b,c].
                    reallyAllCssClasses = WebStyleSheets.SelectMany(stylesheet => stylesheet.ReallyAllCssClasses)
                       .Distinct()
                       .OrderBy(cssClass => cssClass)
                       .ToArray();
                    reallyAllCssClassesGeneration = Generation;
                }

                return reallyAllCssClasses;
            }
        }

        /// <summary>
        /// Each sheet's design-time text is combined with StrCat, using Environment.NewLine, in the
        /// order of webStyleSheets.
        /// </summary>
        public string DesignTimeValue => webStyleSheets.Select(s => s.DesignTimeValue).StrCat(Environment.NewLine);

        public string EffectiveValue
        {
            get => webStyleSheets.Select(s => s.EffectiveValue).StrCat(Environment.NewLine);
            set => throw new InvalidOperationException("Not possible to modify combined stylesheets.");
        }

        public string UserEffectiveValue
        {
            // The combined view holds no user text of its own, so this is always empty.
            get => string.Empty;
            set => throw new InvalidOperationException("Not possible to modify combined stylesheets.");
        }

        public string GeneratedEffectiveValue
        {
            get => string.Empty;
            set => throw new InvalidOperationException("Not possible to modify combined stylesheets.");
        }

        public AbstractObject Owner => owner.AsAbstractObject;

        public ObjectKey Key => Owner.Key;

        public CompoundKey AbsoluteKey => Owner.GetAbsoluteKey();

        /// <summary>
        /// There is no property descriptor for the combined view, so callers receive null.
        /// </summary>
        PropertyDescriptor ICssStyleSheet.CssPropertyDescriptor => null;
    }
}
