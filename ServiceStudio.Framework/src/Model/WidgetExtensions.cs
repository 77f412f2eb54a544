/*
 * Extension methods over the screen widget model that serve the editor in four ways: they read
 * extended properties and map values to CSS text for previews; they build the ordered style-sheet
 * list for a screen or block and invalidate preview, style-sheet and verification caches when
 * child collections or block references change; they restructure widgets by enclosing runs in new
 * containers, removing enclosers, and splitting or merging text; and they reduce expressions to
 * preview text. The restructuring paths share one pattern. They find neighbours with
 * TryGetSiblingWidget, move children with ObjectCloner.MoveObject, delete the old widget, then try
 * CanMergeText and MergeText. Those two in turn rely on TryGetContiguousWidgets to require one
 * parent and an unbroken index range. No state is kept between calls apart from the model objects
 * themselves. Recursive walks over blocks and themes carry HashSets of visited items, so include
 * cycles end instead of recursing forever.
 */
namespace ServiceStudio.Model
{
    using Commands.LegacyIntelliWarp;
    using Commands;
    using Expressions;
    using Expressions.ExpressionElements;
    using Interfaces;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Implementation.Expressions;
    using BridaNia.RuntimeCommon;
    using Model.HtmlModel;
    using global::ServiceStudio.CrashAPI;
    using Presenter;
    using Scope;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using static WebWidgets;
    using static Variables;
    using static NRWebWidgets;
    using PropertyDescriptors;
    using Clone;
    using UIProviders;
    using Model.PropertyDescriptors;
    using PluginAPI.Descriptors;
    using PluginAPI.Descriptors.Builtin;
    using PluginAPI.Model.UI;
    using IExpandableWidget = Interfaces.IExpandableWidget;
    using IWidget = Interfaces.IWidget;
    using IPlaceholderWidget = Interfaces.IPlaceholderWidget;
    using static Nodes;
    using ITheme = ServiceStudio.Model.Interfaces.ITheme;
    using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;
    using IWebFlow = ServiceStudio.Model.Interfaces.IWebFlow;
    using IWidgetWithDataSource = ServiceStudio.Model.Interfaces.IWidgetWithDataSource;

    #region Extended properties

    /// <summary>
    /// Stateless holder of extension helpers; every effect lands on the model objects passed in, so
    /// callers decide when and inside which command these run.
    /// </summary>
    public static class WidgetExtensions
    {
        /// <summary>
        /// Takes the first extended property whose AttributeName matches name ignoring case, and
        /// returns that property's preview text XML-escaped. It returns null when there are no
        /// properties, no match, or a value that TryGetPreviewText cannot reduce; a later property
        /// with the same name is never read.
        /// </summary>
        public static string GetExtendedPropertyIfTextLiteral<Type>(this Type objectWithExtendedProperties, string name) where Type : IObjectWithExtendedProperties
        {
            // ExtendedProperties may be null, which is treated the same as an empty list and falls
            // through to the null result.
            if (objectWithExtendedProperties.ExtendedProperties != null)
                foreach (AbstractExtendedProperty ep in objectWithExtendedProperties.ExtendedProperties)
                {
                    // Properties with a null AttributeName are skipped before the comparison
                    // rather than compared.
                    if (ep.AttributeName != null && StringUtils.EqualsIgnoreCase(ep.AttributeName, name))
                    {
                        // TryGetPreviewText returns null for expressions it cannot reduce to text,
                        // such as an unrecognised function call, and that null is passed on
                        // unescaped.
                        string value = TryGetPreviewText(ep.Value);
                        return value == null ? null : StringUtils.EscapeXml(value);
                    }
                }

            return null;
        }

        /// <summary>
        /// Maps an HTML element to the model object holding extended properties: the element itself
        /// when it implements the interface, otherwise the Owner of a RootHtmlElement, otherwise
        /// null.
        /// </summary>
        public static IObjectWithExtendedProperties AsObjectWithExtendedProperties(this IHtmlElement htmlElement)
        {
            IObjectWithExtendedProperties result = htmlElement as IObjectWithExtendedProperties;
            if (result == null)
            {
                // A root element stands in for its owning object, so properties set on the owner
                // apply to the root element.
                RootHtmlElement root = htmlElement as RootHtmlElement;
                if (root != null)
                    result = root.Owner as IObjectWithExtendedProperties;
            }
            return result;
        }

        /// <summary>
        /// Returns the owner's "style" extended property as escaped literal text for inline CSS, or
        /// null when there is no owner or no literal style value.
        /// </summary>
        public static string GetInlineCssStyle(this IHtmlElement htmlElement)
        {
            IObjectWithExtendedProperties owner = htmlElement.AsObjectWithExtendedProperties();

            if (owner != null)
                return owner.GetExtendedPropertyIfTextLiteral("style");
            else
                return null;
        }

        /// <summary>
        /// Visits the direct children of a top-level parent in order, and each child's Accept
        /// handles its own subtree. The attribute makes the debugger step over this loop.
        /// </summary>
        [DebuggerNonUserCode]
        public static void AcceptInChildren(this ITopLevelWidgetParent parent, RecursiveWidgetVisitor visitor)
        {
            foreach(AbstractWidget child in parent.GetChildWidgets())
            {
                VisitorResult result = child.Accept(visitor);
                // SkipSiblings and Abort both end this loop, so no further children are visited; a
                // VisitorResult member added later must be handled here or the default branch
                // throws.
                switch (result)
                {
                    case VisitorResult.Continue: break;
                    case VisitorResult.SkipSiblings: return;
                    case VisitorResult.Abort: return;
                    default:
                        // If we get here, there's a case missing in the switch construct above.
                        throw new InvalidOperationException($"There's a case missing in this switch: {result}");
                }
            }
        }

        /// <summary>
        /// Returns the top-most objects of a selection only when they all share one parent and fill
        /// an unbroken run of indexes in that parent's sequence, ordered by index. Any failure
        /// gives an empty sequence, never null.
        /// </summary>
        public static IEnumerable<AbstractWidget> TryGetContiguousWidgets<T>(this IEnumerable<T> target) where T : IObject
        {
            // One object that is not an AbstractWidget rejects the whole selection.
            if (!target.All(obj => obj is AbstractWidget))
            {
                return Enumerable.Empty<AbstractWidget>();
            }

            // Drops objects that are descendants of another selected object, so a container
            // selected together with its child counts as the container alone; the check compares
            // every pair.
            AbstractWidget[] widgets = target
                .Where(obj => !target.Any(otherObj => obj.AsAbstractObject.IsChildOf(otherObj)))
                .Cast<AbstractWidget>()
                .ToArray();

            // FirstIfSingleOrDefault is null unless the distinct parents collapse to exactly one,
            // so a selection spread over several parents, or an empty one, is rejected here.
            if (widgets.Select(obj => obj.GetParent()).Distinct().FirstIfSingleOrDefault() == null)
            {
                return Enumerable.Empty<AbstractWidget>();
            }

            // Sorting by sequence index lets the first and last elements define the span checked
            // below and fixes the order callers receive.
            widgets = widgets.OrderBy(obj => obj.GetIndexInParentSequence()).ToArray();

            if (widgets.Length > 1)
            {
                // Contiguity test: the count must equal the index span. Indexes 2, 3, 4 give 4 - 2
                // + 1 = 3, which equals the length of 3, so they are accepted; indexes 2 and 4
                // give 3, which is not 2, so they are rejected. A single widget always passes.
                if (widgets.Length != widgets[widgets.Length - 1].GetIndexInParentSequence() - widgets[0].GetIndexInParentSequence() + 1)
                {
                    return Enumerable.Empty<AbstractWidget>();
                }
            }

            return widgets;
        }

        /// <summary>
        /// Finds the neighbouring widget before (previous true) or after a widget. Inside a
        /// sequence collection it uses the adjacent element; at the edge of its sequence, or for
        /// non-sequence collections, it looks at the parent's other child collections.
        /// </summary>
        public static AbstractWidget TryGetSiblingWidget(this AbstractWidget referenceChild, bool previous)
        {
            AbstractWidget result;
            if (referenceChild.CollectionMetadata.IsSequence)
            {
				ISSSequence sequence = referenceChild.GetSequence();
                // Adjacent index by plus or minus one; for the element at index 0 with previous
                // true this gives -1, which fails the range test and leads to the collection walk.
                int index = sequence.IndexOf(referenceChild) + (previous ? -1 : 1);
                if (index >= 0 && index < sequence.Count)
                    return (AbstractWidget)sequence[index];
            }

            result = null;

            // For previous, the collections are walked in declaration order; for next, in reverse.
            // By the time the widget's own collection is reached, result holds element 0 of the
            // nearest non-empty sequence collection on the requested side.
            IEnumerable<CollectionMetadata> collections = referenceChild.GetParent().ChildCollections;
            if (!previous)
                collections = collections.Reverse();

            foreach (CollectionMetadata col in collections)
            {
                AbstractObject parent = referenceChild.GetParent();
                // Reaching the widget's own collection ends the walk with the latest candidate,
                // which stays null when no earlier sequence collection had elements.
                if (col == referenceChild.CollectionMetadata)
                {
                    return result;
                }
                else if (col.IsSequence && !col.CollectionIsEmpty(parent))
                {
                    // The ?? keeps the earlier candidate if element 0 of this collection is null.
                    result = (AbstractWidget)col.GetSequence(parent)[0] ?? result;
                }
            }

            // Reached only when the widget's CollectionMetadata is not among the parent's
            // ChildCollections.
            return null;
        }

        /// <summary>
        /// Parses the Width text as a plain integer with the shared integer format provider. A null
        /// Width or text that does not parse gives 0, so "100px" yields 0 because the integer style
        /// allows no unit suffix.
        /// </summary>
        public static int GetImageWidth(this IImageWidget widget)
        {
            int width = 0;
            if (widget.Width != null)
                int.TryParse(widget.Width.GetText(), System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out width);

            return width;
        }

        /// <summary>
        /// Same rules as GetImageWidth applied to Height: a null or non-integer Height gives 0.
        /// </summary>
        public static int GetImageHeight(this IImageWidget widget)
        {
            int height = 0;
            if (widget.Height != null)
                int.TryParse(widget.Height.GetText(), System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out height);

            return height;
        }

        /// <summary>
        /// Uses the cell's own Height when it is non-empty; otherwise it inherits the CellHeight of
        /// the grandparent table, following cell to row to table.
        /// </summary>
        public static string GetCellEffectiveHeight(this Model.Interfaces.WebWidgetInterfaces.IAbstractCell widget)
        {
            if (!StringUtils.IsEmpty(widget.Height))
                return widget.Height;
            else
            {
                AbstractWidget w = widget.AsAbstractWidget;
                // Assumes the cell sits in a row whose parent implements IAbstractTable; any other
                // structure makes the cast throw.
                return ((Model.Interfaces.WebWidgetInterfaces.IAbstractTable)w.GetParent().GetParent()).CellHeight;
            }
        }

        /// <summary>
        /// Single-record cells compute their width with the shared helper from their Width, Type
        /// and the table's DisplayColumns; every other cell reports its own GetWidth.
        /// </summary>
        public static string GetCellEffectiveWidth(this Model.Interfaces.WebWidgetInterfaces.IAbstractCell widget)
        {
            AbstractSingleRecordCell c = widget as AbstractSingleRecordCell;
            if (c != null)
            {
                // The grandparent of a single-record cell is taken to be its
                // AbstractSingleRecordTable; the cast throws otherwise.
                AbstractSingleRecordTable parentTable = (AbstractSingleRecordTable)c.GetParent().GetParent();
                return BridaNia.Model.Implementation.Enumerations.WidgetHelpers.GetCellEffectiveWidth(c.Width, c.Type, parentTable.DisplayColumns);
            }
            return widget.GetWidth();
        }

        /// <summary>
        /// Reads the "cellpadding" extended property as escaped literal text, or null when it is
        /// absent or not reducible.
        /// </summary>
        public static string GetCellPadding(this Model.Interfaces.WebWidgetInterfaces.IAbstractCell widget)
        {
            return widget.GetExtendedPropertyIfTextLiteral("cellpadding");
        }

        #endregion

        /// <summary>
        /// A null value maps to an empty string so callers can write CSS without null checks; for
        /// example, 12 gives "12".
        /// </summary>
        public static string ToCssProperty(this int? value)
        {
            if (value == null)
                return string.Empty;
            else
                return value.ToString();
        }

        /// <summary>
        /// Units are appended only when there is a value: (12, "px") gives "12px", while (null,
        /// "px") gives "".
        /// </summary>
        public static string ToCssProperty(this int? value, string units)
        {
            if (value == null)
                return string.Empty;
            else
                return value.ToString() + units;
        }

        /// <summary>
        /// A null string becomes "" and any other string passes through unchanged.
        /// </summary>
        public static string ToCssProperty(this string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// The model alignment of a CSS text-align value, the inverse of ToCssProperty(Align):
        /// "left", "center" and "right" map to their members; anything else is Undefined.
        /// </summary>
        public static Align ToModel(this string textAlign)
        {
            // The comparison is exact and case-sensitive, so "Left" or " left" maps to Undefined.
            switch (textAlign)
            {
                case "left": return Align.Left;
                case "center": return Align.Center;
                case "right": return Align.Right;
                default: return Align.Undefined;
            }
        }

        /// <summary>
        /// Undefined maps to an empty string, so an empty CSS value makes the round trip "" to
        /// Undefined and back to "" through ToModel.
        /// </summary>
        public static string ToCssProperty(this Align value)
        {

            // Each Align member returns inside this switch; a member missing from it reaches the
            // throw below.
            switch (value)
            {
                case Align.Undefined : return string.Empty;
                case Align.Left : return "left";
                case Align.Center : return "center";
                case Align.Right : return "right";
            }

            // If we get here, there's some value in the enumeration missing in the switch construct above:
            throw new InvalidOperationException($"There's a case missing in this switch: {value}");
        }

        /// <summary>
        /// Maps vertical alignment to CSS vertical-align keywords; Undefined gives an empty string
        /// so no property is written.
        /// </summary>
        public static string ToCssProperty(this VerticalAlignment value)
        {
            switch (value)
            {
                case VerticalAlignment.Undefined: return string.Empty;
                case VerticalAlignment.Top: return "top";
                case VerticalAlignment.Middle: return "middle";
                case VerticalAlignment.Bottom: return "bottom";
            }

            // If we get here, there's some value in the enumeration missing in the switch construct above:
            throw new InvalidOperationException($"There's a case missing in this switch: {value}");
        }

        /// <summary>
        /// true means text may wrap and false means it may not; this is the inverse of a no-wrap
        /// flag.
        /// </summary>
        public static string ToCssProperty(this bool value)
        {
            return value
                ? "normal"       // white-space: normal
                : "nowrap";      // white-space: nowrap
        }

        #region Styles

        /// <summary>
        /// Uses the flow's own Theme when it is set; otherwise it uses EffectiveDefaultTheme of the
        /// nearest ESpace ancestor.
        /// </summary>
        public static global::ServiceStudio.Model.Interfaces.ITheme GetThemeBeingUsed(this global::ServiceStudio.Model.Interfaces.IWebFlow flow)
        {
            return flow.Theme ?? flow.AsAbstractObject.FindParent<ESpace>().EffectiveDefaultTheme;
        }

        /// <summary>
        /// Resolves the theme the owner uses and asks that theme for its first theme with a grid.
        /// The result is null whenever no theme applies, which includes every owner that is not a
        /// web widget owner.
        /// </summary>
        public static global::ServiceStudio.Model.Interfaces.ITheme GetFirstThemeWithGrid(this IWidgetOwner widgetOwner)
        {
            ITheme theme = widgetOwner.GetThemeBeingUsed();
            if (theme != null)
                return theme.GetFirstThemeWithGrid();
            else
                return null;
        }
       
        /// <summary>
        /// Only web widget owners get a theme. It is taken from the owner's parent flow first, then
        /// from the owning ESpace's EffectiveDefaultTheme, and may still be null.
        /// </summary>
        public static global::ServiceStudio.Model.Interfaces.ITheme GetThemeBeingUsed(this IWidgetOwner widgetOwner)
        {
            //Theme is not configurable in NotResponsiveToolSaids
            if (!(widgetOwner is IWebWidgetOwner)) { return null; }

            // When the owner's parent is not a flow, theme stays null and the ESpace default is
            // used directly.
            IWebFlow flow = widgetOwner.AsAbstractObject.GetParent() as IWebFlow;
            ITheme theme = flow == null ? null : flow.Theme;

            if (theme == null)
                theme = widgetOwner.AsAbstractObject.OwnerESpace.EffectiveDefaultTheme;

            return theme;
        }

        /// <summary>
        /// Builds the ordered list of style sheets for an owner. The ESpace invisible sheet comes
        /// first, then nested block sheets, the owner's own sheet if it is a block, the theme chain
        /// from the base-most theme to the used one, the owner's sheet if it is not a block, and
        /// the grid theme's invisible sheet last. InnerOnIncludedWebBlocksChanged compares this
        /// list by SequenceEqual, so reordering these steps changes when caches are invalidated.
        /// </summary>
        public static IList<ICssStyleSheet> GetWebStyleSheets(this IWebWidgetOwner webWidgetOwner, bool includeChildBlocks = true)
        {
            List<ICssStyleSheet> webStyleSheets = new List<ICssStyleSheet>();

            ESpace oe = webWidgetOwner.AsAbstractObject.OwnerESpace;
            // The ESpace's InvisibleStyleSheet is always the first entry.
            webStyleSheets.Add(oe.InvisibleStyleSheet);

            //Get all the included widget blocks styles and avoid loops with the visitedWebBlocks hashset
            HashSet<IWebBlock> visitedWebBlocks = new HashSet<IWebBlock>();

            (includeChildBlocks ? webWidgetOwner.GetAllChildWebBlocks(visitedWebBlocks).ToArray() : new IWebBlock[] { }).Select(wb => wb.StyleSheet).Apply(s =>
            {
                // A block reached through several instances adds its sheet once, at its first
                // position; nested blocks appear before the blocks that include them because of
                // the order GetAllChildWebBlocks yields.
                if (!webStyleSheets.Contains(s))
                    webStyleSheets.Add(s);
            });

            //Include the style sheet from the web block
            if (webWidgetOwner is IWebBlock webBlock)
                webStyleSheets.Add(webBlock.StyleSheet);

            // visitedThemes stops the BaseTheme walk if the chain loops back on itself.
            HashSet<ITheme> visitedThemes = new HashSet<ITheme>();
            ITheme theme = webWidgetOwner.GetThemeBeingUsed();
            ITheme iterTheme = theme;

            // The stack reverses the chain. If the used theme T has base B, and B has base A, the
            // walk pushes T, B, A and pops A, B, T, so the base-most sheet is added first.
            Stack<ITheme> previousThemes = new Stack<ITheme>();
            while (iterTheme != null)
            {
                // Add returns false on a theme already seen, which ends the walk at the first
                // repeat.
                if (!visitedThemes.Add(iterTheme)) break;
                previousThemes.Push(iterTheme);
                iterTheme = iterTheme.BaseTheme;
            }
            while (!previousThemes.IsEmpty())
                webStyleSheets.Add(previousThemes.Pop().StyleSheet);

            // Blocks added their own sheet earlier, before the theme sheets; any other owner adds
            // its sheet after them.
            if (!(webWidgetOwner is IWebBlock))
                webStyleSheets.Add(webWidgetOwner.StyleSheet);

            // The grid theme is looked up from the used theme, not from the base themes, and is
            // skipped when there is no theme.
            ITheme themeWithGrid = theme?.GetFirstThemeWithGrid();
            if (themeWithGrid != null)
                webStyleSheets.Add(themeWithGrid.InvisibleStyleSheet);

            return webStyleSheets;
        }

        /// <summary>
        /// Public entry point that starts with an empty visited set, so each reachable block is
        /// yielded once.
        /// </summary>
        public static IEnumerable<global::ServiceStudio.Model.Interfaces.IWebBlock> GetAllChildWebBlocks(this IWebWidgetOwner webWidgetOwner)
        {
            return GetAllChildWebBlocks(webWidgetOwner, new HashSet<IWebBlock>());
        }

        /// <summary>
        /// Lazily walks the non-zombie block instances under the owner, depth first. Each block's
        /// own nested blocks are yielded before the block itself, so if A includes B and B includes
        /// C, A yields C then B. The visited set fills during enumeration, so a second enumeration
        /// that shares the same set yields nothing new; GetWebStyleSheets materialises the sequence
        /// once with ToArray.
        /// </summary>
        private static IEnumerable<global::ServiceStudio.Model.Interfaces.IWebBlock> GetAllChildWebBlocks(this IWebWidgetOwner webWidgetOwner, HashSet<global::ServiceStudio.Model.Interfaces.IWebBlock> visitedWebBlocks)
        {
            return webWidgetOwner.AsAbstractObject
                .GetAllChildrenOfType<IWebBlockInstanceWidget>()
                .Where(webBlockInstance => !webBlockInstance.AsAbstractObject.IsZombie)
                .Select(webBlockInstance => webBlockInstance.SourceWebBlock)
                .Where((includedWebBlock) =>
                {
                    // Instances without a source block are dropped; Add both removes duplicates
                    // and breaks include cycles.
                    return includedWebBlock != null && visitedWebBlocks.Add(includedWebBlock);
                })
                .SelectMany(includedWebBlock => includedWebBlock.GetAllChildWebBlocks(visitedWebBlocks).Concat(includedWebBlock));
        }

        /// <summary>
        /// Collects the distinct sheets of every block nested under a reference block. The block
        /// itself is seeded into the visited set, so neither it nor a cycle leading back to it
        /// contributes a sheet.
        /// </summary>
        public static IEnumerable<ICssStyleSheet> GetIncludedBlocksStyleSheets(this ReferenceWebBlock referenceWebBlock)
        {
            List<ICssStyleSheet> webStyleSheets = new List<ICssStyleSheet>();
            HashSet<IWebBlock> visitedWebBlocks = new HashSet<IWebBlock>();
            visitedWebBlocks.Add(referenceWebBlock);

            referenceWebBlock.GetAllChildWebBlocks(visitedWebBlocks).Select(wb => wb.StyleSheet).Apply(s =>
            {
                if (!webStyleSheets.Contains(s))
                    webStyleSheets.Add(s);
            });

            return webStyleSheets;
        }

        #region Invalidation Cache

        /// <summary>
        /// Reacts to a change in a child collection. Create, delete and move bump the preview
        /// generation. Create and delete also bump the owner's widget count and refresh
        /// submit-event verification when the number of file inputs crosses between zero and one.
        /// Moves refresh included-block style sheets and placeholder arguments when the subtree
        /// contains block instances or placeholders.
        /// </summary>
        public static void OnWidgetCollectionUpdated(this IContentObject obj, UpdateReason reason)
        {
            if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildMoved)
            {
                obj.IncreasePreviewGeneration(ContentObjectChangeType.ChildCollections);
            }

            if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
            {
                // obj is either a widget owner itself or an AbstractWidget whose Owner is used;
                // any other object makes the cast throw.
                IWidgetOwner widgetOwner = obj as IWidgetOwner ?? ((AbstractWidget)obj).Owner;
                widgetOwner.IncreaseWidgetCountGeneration();

                if (widgetOwner is AbstractWebInteractiveContentNode webInteractiveContentNode)
                {
                    IEnumerable<InputFilename> inputFilenames = webInteractiveContentNode.GetAllChildrenOfType<InputFilename>();

                    // After a creation, exactly one InputFilename means the count went from 0 to
                    // 1. A change from 1 to 2 leaves the submit caches alone.
                    if (reason == UpdateReason.ChildCreated && inputFilenames.IsSingle())
                    {
                        // Touch all the submit actions enctype verification caches
                        webInteractiveContentNode.GetAllChildrenOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>()
                            .Apply(webWidgetEvent => webWidgetEvent.InvalidateSelfVerifyCache());
                    }

                    // After a deletion, an empty set means the last file input was just removed,
                    // the reverse of the case above.
                    if (reason == UpdateReason.ChildDeleted && inputFilenames.IsEmpty())
                    {
                        // Touch all the submit actions enctype verification caches
                        webInteractiveContentNode.GetAllChildrenOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>()
                            .Apply(webWidgetEvent => webWidgetEvent.InvalidateSelfVerifyCache());
                    }
                }
            }

            // A move can carry block instances or placeholders into or out of this subtree, which
            // changes the applicable style sheets and the placeholder arguments.
            if (reason == UpdateReason.ChildMoved)
            {
                // Invalidate the included web blocks status

                if (obj.AsAbstractObject.GetAllChildrenOfType<IWebBlockInstanceWidget>().Any())
                {
                    // Assumes obj is a web widget owner or a web widget whose Owner is one; the
                    // casts throw otherwise.
                    IWebWidgetOwner webWidgetOwner = obj as IWebWidgetOwner ?? (IWebWidgetOwner)((IAbstractWebWidget)obj).Owner;
                    webWidgetOwner.OnIncludedWebBlocksChanged();
                }

                // Increase the child collection view generation and synchronize placeholders arguments

                if (obj.AsAbstractObject.GetAllChildrenOfType<IPlaceholderWidget>().Any())
                {
                    // When placeholders are found, obj or its owner is taken to be a web block,
                    // and the cast throws if it is not.
                    IWebBlock webBlock = obj as IWebBlock ?? (IWebBlock)((IAbstractWebWidget)obj).Owner;
                    webBlock.AsAbstractObject.IncreaseChildCollectionsViewGeneration();
                    webBlock.SynchronizePlaceholderProviderArguments();
                }
            }
        }

        /// <summary>
        /// Starts the style-sheet invalidation cascade with an empty visited set.
        /// </summary>
        public static void OnIncludedWebBlocksChanged(this IWebWidgetOwner webWidgetOwner)
        {
            InnerOnIncludedWebBlocksChanged(webWidgetOwner, new HashSet<IWebWidgetOwner>());
        }

        /// <summary>
        /// Resets an owner's cached applicable style sheet only when the cache is stale, and for
        /// blocks repeats the check for every owner that contains an instance of that block. A
        /// change therefore climbs to every screen and block that includes it, directly or
        /// indirectly.
        /// </summary>
        private static void InnerOnIncludedWebBlocksChanged(this IWebWidgetOwner webWidgetOwner, HashSet<IWebWidgetOwner> visitedWebBlocks)
        {
            // Avoid loops with the visitedWebBlocks hashset
            if (!visitedWebBlocks.Add(webWidgetOwner))
                return;

            // Any one of three conditions skips invalidation: no cache is defined yet, the cache
            // was created at the current view generation, or its list equals a freshly built
            // GetWebStyleSheets. SequenceEqual is order-sensitive, so the same sheets in a new
            // order still invalidate.
            if (!(webWidgetOwner.IsApplicableStyleSheetUndefined() || webWidgetOwner.ApplicableStyleSheet.CreationGeneration == webWidgetOwner.AsAbstractObject.ViewGeneration || webWidgetOwner.ApplicableStyleSheet.WebStyleSheets.SequenceEqual(webWidgetOwner.GetWebStyleSheets())))
            {
                webWidgetOwner.InvalidateApplicableStyleSheetCache();

                if (webWidgetOwner is IWebBlock webBlock)
                {
                    // ReferersOfType lists the instance widgets that point at this block; each
                    // instance's owner is checked next with the shared visited set.
                    webBlock.AsAbstractObject.ReferersOfType<IWebBlockInstanceWidget>()
                        .Select((IWebBlockInstanceWidget dependentWebBlock) => (IWebWidgetOwner)((IWidget)dependentWebBlock).Owner)
                        .Apply(dependentWebBlockOwner => dependentWebBlockOwner.InnerOnIncludedWebBlocksChanged(visitedWebBlocks));
                }
            }
        }

        /// <summary>
        /// Runs when an instance's source block changes. It bumps the preview generation, runs the
        /// caller's argument sync, refreshes the owner's style sheets, invalidates nested
        /// instances, then resets verification for the current SourceWebBlock tree and the owner's
        /// navigation links.
        /// </summary>
        public static void OnBlockInstanceSourceBlockChanged(this IWebBlockInstanceWidget webBlockInstance, Action synchronizeArgumentsAction)
        {
            // Invalidate all text and cell previews (when wrapped by link at the instance dependent web block level, TPD behaves like text)

            webBlockInstance.IncreasePreviewGeneration(ContentObjectChangeType.ChildCollections);

            // The caller's sync runs after the preview bump and before the style-sheet and
            // verification steps, so those later steps see the synchronised arguments.
            synchronizeArgumentsAction();

            ((IWebWidgetOwner)webBlockInstance.Owner).OnIncludedWebBlocksChanged();
            webBlockInstance.RecursiveInvalidateWebBlockInstances(new HashSet<IWebBlockInstanceWidget>());

            // SourceWebBlock is read as it stands once synchronizeArgumentsAction has run.
            IWebBlock previousSourceWebBlock = webBlockInstance.SourceWebBlock;
            if (previousSourceWebBlock != null)
            {
                previousSourceWebBlock.AsAbstractObject.InvalidateSelfVerifyCache();
                RecursiveInvalidateWebBlocks(previousSourceWebBlock, new HashSet<IWebBlock>());
            }

            // Only owners that carry navigation links get their link status refreshed; any other
            // owner skips this step.
            IScreenFlowNodeWithNavigationLinks node = webBlockInstance.Owner as IScreenFlowNodeWithNavigationLinks;
            node?.InvalidateNavigationLinksStatus();
        }

        /// <summary>
        /// After a referer is removed, resets the verification cache of the block and of every
        /// block it includes, transitively; the referer argument is not read.
        /// </summary>
        public static void OnBlockRefererRemoved(this global::ServiceStudio.Model.Interfaces.IWebBlock webBlock, IReferer referer)
        {
            webBlock.AsAbstractObject.InvalidateSelfVerifyCache();
            RecursiveInvalidateWebBlocks(webBlock, new HashSet<IWebBlock>());
        }

        #endregion

        /// <summary>
        /// Walks from an instance to its placeholder arguments, then to the instances inside those
        /// arguments, bumping the preview generation of each. The visited set prevents visiting an
        /// instance twice.
        /// </summary>
        private static void RecursiveInvalidateWebBlockInstances(this IWebBlockInstanceWidget webBlockInstance, HashSet<IWebBlockInstanceWidget> visitedWebBlockInstances)
        {
            // Invalidate all text and cell previews, and placeholder context, within the instance tree
            visitedWebBlockInstances.Add(webBlockInstance);
            webBlockInstance.IncreasePreviewGeneration(ContentObjectChangeType.ChildCollections);
            // Assumes every placeholder argument implements IPlaceholderArgumentWidget; the Cast
            // throws otherwise.
            foreach (IPlaceholderArgumentWidget placeholder in webBlockInstance.GetPlaceholderArguments().Cast<IPlaceholderArgumentWidget>())
            {
                placeholder.IncreasePreviewGeneration(ContentObjectChangeType.ChildCollections);
                // Recursively invalidate all text and cell previews in nested web block instances
                placeholder.AsAbstractObject.GetAllChildrenOfType<IWebBlockInstanceWidget>().Apply(
                    x =>
                    {
                        if (!visitedWebBlockInstances.Contains(x))
                        {
                            RecursiveInvalidateWebBlockInstances(x, visitedWebBlockInstances);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// For every instance inside the block, resets the verification cache of its source block
        /// and recurses into that block unless it was already visited.
        /// </summary>
        private static void RecursiveInvalidateWebBlocks(this global::ServiceStudio.Model.Interfaces.IWebBlock webBlock, HashSet<global::ServiceStudio.Model.Interfaces.IWebBlock> visitedWebBlocks)
        {
            // Invalidate all web block contexts within the tree
            visitedWebBlocks.Add(webBlock);
            webBlock.AsAbstractObject
                .GetAllChildrenOfType<IWebBlockInstanceWidget>()
                .Apply(
                    (webBlockInstance) =>
                    {
                        IWebBlock sourceWebBlock = webBlockInstance.SourceWebBlock;
                        if (sourceWebBlock != null)
                        {
                            // The cache reset happens before the visited check, so a source block
                            // reached again through another instance is reset again without being
                            // walked again.
                            sourceWebBlock.AsAbstractObject.InvalidateSelfVerifyCache();
                            if (!visitedWebBlocks.Contains(sourceWebBlock))
                            {
                                RecursiveInvalidateWebBlocks(sourceWebBlock, visitedWebBlocks);
                            }
                        }
                    }
                );

        }

        #endregion

        #region Widget enclosement

        /// <summary>
        /// Only the direct parent is checked; a link further up is not found and the result is
        /// null.
        /// </summary>
        public static AbstractWidget TryGetEnclosingLink(this AbstractWidget widget)
        {
            ILinkWidget link = widget.GetParent() as ILinkWidget;
            return (link != null) ? ((IWidget)link).AsAbstractWidget : null;
        }

        /// <summary>
        /// All EncloseIn overloads end in one of two creators, one by draggable kind and one by
        /// descriptor type, and both finish in the IWidget overload that moves the widgets.
        /// </summary>
        public static AbstractWidget EncloseIn(this AbstractWidget widget, IDraggableKind enclosingWidgetKind)
        {
            return EncloseIn(widget, enclosingWidgetKind, false);
        }

        /// <summary>
        /// Descriptor-based variant for a single widget, with no newline trimming.
        /// </summary>
        public static ICustomWidget EncloseIn<WidgetDescriptor>(this AbstractWidget widget) where WidgetDescriptor : IWidgetWithChildrenDescriptor
        {
            return EncloseIn<WidgetDescriptor>(widget, false);
        }

        public static ICustomWidget EncloseIn<WidgetDescriptor>(this AbstractWidget widget, bool trimNewLines) where WidgetDescriptor : IWidgetWithChildrenDescriptor
        {
            return EncloseIn<WidgetDescriptor>(widget.ToEnumerable(), trimNewLines);
        }

        /// <summary>
        /// Wraps a single widget as a one-element sequence so it follows the same path as a
        /// contiguous run.
        /// </summary>
        public static AbstractWidget EncloseIn(this AbstractWidget widget, IDraggableKind enclosingWidgetKind, bool trimNewLines)
        {
            return EncloseIn(widget.ToEnumerable(), enclosingWidgetKind, trimNewLines);
        }

        public static AbstractWidget EncloseIn(this IEnumerable<AbstractWidget> contiguousWidgets, IDraggableKind enclosingWidgetKind)
        {
            return EncloseIn(contiguousWidgets, enclosingWidgetKind, false);
        }

        /// <summary>
        /// Removes one trailing "\n" from a text widget. If the text becomes empty, the widget is
        /// deleted and marked as replaced by its previous sibling when one exists. A null or
        /// non-text widget does nothing, because the as-cast yields null, so callers may pass a
        /// missing sibling.
        /// </summary>
        public static void TrimEndNewline(this AbstractWidget widget)
        {
            ITextWidget text = widget as ITextWidget;
            if (text != null && text.Text != null && text.Text.EndsWith("\n"))
            {
                // RightCut(1) drops only the last character: "Hi\n" becomes "Hi", and "\n" becomes
                // "", which triggers the deletion below.
                text.Text = text.Text.RightCut(1);
                if (text.Text.IsEmpty())
                {
                    // The previous sibling is looked up while the widget is still in place, before
                    // Delete.
                    AbstractWidget previousWidget = widget.TryGetSiblingWidget(true);
                    widget.Delete();
                    if (previousWidget != null)
                        widget.SetReplacement(previousWidget);
                }
            }

        }

        /// <summary>
        /// Creates the descriptor's widget under the first widget's parent, requires it to have
        /// exactly one placeholder, and positions it before the first widget. It then moves the run
        /// into that placeholder and, for container-like placeholders, applies the descriptor's
        /// default width. It returns the new enclosing widget, not the placeholder.
        /// </summary>
        public static ICustomWidget EncloseIn<WidgetDescriptor>(this IEnumerable<AbstractWidget> contiguousWidgets, bool trimNewLines) where WidgetDescriptor : IWidgetWithChildrenDescriptor
        {
            AbstractWidget firstWidget = contiguousWidgets.First();

            IObjectWithWidgets parent = (IObjectWithWidgets) firstWidget.GetParent();
            ICustomWidget enclosingWidget = WidgetFactory.Instance.CreateWidget<WidgetDescriptor>(parent, out _);
            // FirstIfSingleOrDefault yields null for zero or several placeholders, and MustBeSet
            // then fails with the given message.
            PluginAPI.Model.UI.IPlaceholderWidget placeholder = enclosingWidget.Placeholders.FirstIfSingleOrDefault();
            placeholder.MustBeSet("Cannot enclose in widget with more than one placeholder.");

            // Placing the new widget before the first enclosed widget means that, once the run
            // moves inside, the new widget takes the run's position in the parent.
            enclosingWidget.AsAbstractWidget().MoveBeforeSibling(firstWidget);
            contiguousWidgets.EncloseIn(placeholder.AsAbstractWidget(), trimNewLines);

            // [#208693] Container's Width should have a good default value, and users should be able to reset to that value.
            if (placeholder.BehavesAs<IContainerWidgetDescriptor>())
            {
                // The default width is computed for the new widget after its children are in
                // place, then written through the descriptor.
                IContainerWidgetDescriptor containerDescriptor = WidgetFactory.Instance.GetWidgetDescriptor<IContainerWidgetDescriptor>();
                string containerWidthDefaultValue = containerDescriptor.GetWidthDefaultValue(enclosingWidget);
                containerDescriptor.SetWidth(enclosingWidget, containerWidthDefaultValue);
            }

            return enclosingWidget;
        }

        /// <summary>
        /// Creates a widget of the given kind in the first widget's parent, places it before the
        /// run, and moves the run inside it. The value returned is the one from the IWidget
        /// overload, which is the enclosing widget itself.
        /// </summary>
        public static AbstractWidget EncloseIn(this IEnumerable<AbstractWidget> contiguousWidgets, IDraggableKind enclosingWidgetKind, bool trimNewLines)
        {
            // First throws on an empty sequence, before anything is created.
            AbstractWidget firstWidget = contiguousWidgets.First();
            AbstractWidget enclosingWidget = (AbstractWidget)enclosingWidgetKind.CreateInstanceInParent(firstWidget.GetParent());
            enclosingWidget.MoveBeforeSibling(firstWidget);
            AbstractWidget placeholder = contiguousWidgets.EncloseIn(enclosingWidget, trimNewLines);

            // [#208693] Container's Width should have a good default value, and users should be able to reset to that value.
            if (enclosingWidget is AbstractContainer container)
            {
                container.Width = container.WidthDefaultValue;
            }

            return placeholder;
        }

        /// <summary>
        /// Moves the widgets, in the order given, into the enclosing widget, using the TrueBranch
        /// when it is an If widget. An empty sequence fails MustNotBeEmpty. With trimNewLines, a
        /// trailing newline is removed from the widget before the run and from the run's last
        /// widget.
        /// </summary>
        public static AbstractWidget EncloseIn(this IEnumerable<AbstractWidget> contiguousWidgets, IWidget enclosingWidget, bool trimNewLines)
        {
            contiguousWidgets.MustNotBeEmpty();

            if (trimNewLines)
            {
                // The previous sibling may be null; TrimEndNewline accepts that and does nothing.
                contiguousWidgets.First().TryGetSiblingWidget(true).TrimEndNewline();
                contiguousWidgets.Last().TrimEndNewline();

                // Trimming can delete widgets, so zombies are filtered out and the remaining list
                // is materialised before the move loop.
                contiguousWidgets = contiguousWidgets
                    .Where(w => !w.IsZombie) // a different scenario (full parent disappeared because it was empty, for example)
                    .ToList(); // to avoid multiple enumeration
            }

            // result keeps the widget as passed in, so an If widget itself is returned even though
            // the children go into its branch.
            IWidget result = enclosingWidget;

            IIfWidget ifWidget = enclosingWidget as IIfWidget;
            if (ifWidget != null)
                enclosingWidget = ifWidget.TrueBranch.AsAbstractWidget;

            // Each widget is moved separately in sequence order.
            foreach (AbstractWidget w in contiguousWidgets)
                ObjectCloner.MoveObject(w, enclosingWidget);

            return result.AsAbstractWidget;
        }

        /// <summary>
        /// Removes the nearest ancestor that behaves as the descriptor and keeps the children of
        /// the widget's parent in its place. Those children are moved before that ancestor, the
        /// ancestor is deleted, and adjacent text is merged when possible. It returns the merged
        /// text or the moved copy of the widget.
        /// </summary>
        public static IWidget RemoveContainingWidget<WidgetDescriptor>(this IWidget widget) where WidgetDescriptor : IWidgetWithChildrenDescriptor
        {
            IWidgetWithChildren targetWidget = (IWidgetWithChildren)widget.GetParent();
            // The direct parent must behave as the descriptor, otherwise the check fails before
            // anything is changed.
            targetWidget.BehavesAs<WidgetDescriptor>().MustBeTrue($"Widget being removed must behave as {typeof(WidgetDescriptor).Name}");

            // The children are snapshotted into an array because moving them changes the
            // collection during the loop.
            PluginAPI.Model.UI.IWidget[] children = targetWidget.Widgets.ToArray();

            AbstractWidget insertionPoint = (AbstractWidget) targetWidget;

            // Text neighbours are captured before anything moves, so they can be merged with the
            // moved children afterwards.
            ITextWidget textBefore = insertionPoint.TryGetSiblingWidget(true) as ITextWidget;
            ITextWidget textAfter = insertionPoint.TryGetSiblingWidget(false) as ITextWidget;

            List<IWidget> copies = new List<IWidget>();
            IWidget newChildWidget = null;

            // The widget deleted is this nearest matching ancestor, and the children move into
            // that ancestor's parent.
            AbstractWidget ownerWidget = insertionPoint.FindParentWidgetThatBehavesAsDescriptor<WidgetDescriptor>();

            foreach (PluginAPI.Model.UI.IWidget child in children)
            {
                IWidget copyChild = (IWidget)ObjectCloner.MoveObject(child.AsAbstractObject(), ownerWidget.GetParent().AsAbstractObject());
                copyChild.MoveBeforeSibling(ownerWidget);

                copies.Add(copyChild);

                if (widget == child)
                    newChildWidget = copyChild;
            }

            // The neighbouring texts come first, then the moved copies. Merging needs every item
            // to be text and contiguous, so one non-text child blocks it. MergeText keeps the
            // first item of this list; for example, text "A" before, moved "B" and text "C" after
            // become one widget holding "ABC".
            IEnumerable<IWidget> siblings = new ITextWidget[] { textBefore, textAfter }.Where(w => w != null).Cast<AbstractWidget>().Concat(copies);
            
            // The deletion comes after every child has been moved out.
            ownerWidget.Delete();
            
            if (siblings.CanMergeText())
                return siblings.MergeText().AsAbstractWidget;

            // Fails when the widget was not among the children moved, which would leave
            // newChildWidget null.
            return newChildWidget.AndCheckNotNull("Child needs to have been moved outside the container");
        }

        /// <summary>
        /// Shared by RemoveEnclosingWidget and RemoveEnclosingWidgetAndItsPlaceholder. It moves
        /// widgetsToKeep, in order, before the enclosing widget in its parent, deletes that widget,
        /// and merges the surrounding text when possible.
        /// </summary>
        private static AbstractWidget InnerRemoveEnclosingWidget(AbstractWidget widget, AbstractWidget enclosingWidget, AbstractWidget[] widgetsToKeep)
        {
            ITextWidget textBefore = enclosingWidget.TryGetSiblingWidget(true) as ITextWidget;
            ITextWidget textAfter = enclosingWidget.TryGetSiblingWidget(false) as ITextWidget;

            List<AbstractWidget> copies = new List<AbstractWidget>();
            AbstractWidget newChildWidget = null;

            foreach (AbstractWidget child in widgetsToKeep)
            {
                AbstractWidget copyChild = (AbstractWidget)ObjectCloner.MoveObject(child, enclosingWidget.GetParent());
                copyChild.MoveBeforeSibling(enclosingWidget);

                copies.Add(copyChild);

                // Records the moved copy of the widget the caller started from, which is returned
                // when no merge happens.
                if (widget == child)
                    newChildWidget = copyChild;
            }

            IEnumerable<AbstractWidget> siblings = new ITextWidget[] { textBefore, textAfter }.Where(w => w != null).Cast<AbstractWidget>().Concat(copies);

            enclosingWidget.Delete();

            // When a merge succeeds, the merged text widget is returned even if the starting
            // widget was not text.
            if (siblings.CanMergeText())
                return siblings.MergeText().AsAbstractWidget;
            else
                return newChildWidget.AndCheckNotNull();
        }

        /// <summary>
        /// Same move, delete and merge steps as InnerRemoveEnclosingWidget, but returns every moved
        /// child, or the merged text as a single-item sequence.
        /// </summary>
        private static IEnumerable<AbstractWidget> InnerRemoveAndLeaveChildren(AbstractWidget enclosingWidget, AbstractWidget[] widgetsToKeep)
        {
            ITextWidget textBefore = enclosingWidget.TryGetSiblingWidget(true) as ITextWidget;
            ITextWidget textAfter = enclosingWidget.TryGetSiblingWidget(false) as ITextWidget;

            List<AbstractWidget> copies = new List<AbstractWidget>();
            foreach (AbstractWidget child in widgetsToKeep)
            {
                AbstractWidget copyChild = (AbstractWidget)ObjectCloner.MoveObject(child, enclosingWidget.GetParent());
                copyChild.MoveBeforeSibling(enclosingWidget);

                copies.Add(copyChild);
            }

            IEnumerable<AbstractWidget> siblings = new ITextWidget[] { textBefore, textAfter }.Where(w => w != null).Cast<AbstractWidget>().Concat(copies);

            enclosingWidget.Delete();

            if (siblings.CanMergeText())
                return siblings.MergeText().AsAbstractWidget.ToEnumerable();
            else
                return copies;
        }

        /// <summary>
        /// Removes the widget's parent and keeps the parent's children in its place. Cells and rows
        /// are refused. When the parent is a branch of an If widget, the whole If is removed and
        /// the children of both branches are kept, TrueBranch first.
        /// </summary>
        public static AbstractWidget RemoveEnclosingWidget(this AbstractWidget widget)
        {
            AbstractWidget enclosingWidget = (AbstractWidget)widget.GetParent();
            enclosingWidget.MustNotBe<AbstractCell>();
            enclosingWidget.MustNotBe<AbstractRow>();

            AbstractWidget[] widgetsToKeep;

            // The grandparent being an If widget means the direct parent is one of its branches,
            // so the If is the widget actually removed.
            IIfWidget enclosingWidgetAsIfWidget = enclosingWidget.GetParent() as IIfWidget;
            if (enclosingWidgetAsIfWidget != null)
            {
                enclosingWidget = enclosingWidgetAsIfWidget.AsAbstractWidget;
                widgetsToKeep = enclosingWidgetAsIfWidget.TrueBranch.GetChildWidgets().Concat(enclosingWidgetAsIfWidget.FalseBranch.GetChildWidgets()).ToArray();
            }
            else
            {
                widgetsToKeep = enclosingWidget.GetChildWidgets().ToArray();
            }

            return InnerRemoveEnclosingWidget(widget, enclosingWidget, widgetsToKeep);
        }

        /// <summary>
        /// Same as RemoveEnclosingWidget, but the widget passed in is the one removed. For an If
        /// widget, the children of both branches are kept in TrueBranch then FalseBranch order.
        /// </summary>
        public static IEnumerable<AbstractWidget> RemoveAndLeaveChildren(this AbstractWidget enclosingWidget)
        {
            enclosingWidget.MustNotBe<AbstractCell>();
            enclosingWidget.MustNotBe<AbstractRow>();

            AbstractWidget[] widgetsToKeep;

            if (enclosingWidget is IIfWidget enclosingWidgetAsIfWidget)
            {
                enclosingWidget = enclosingWidgetAsIfWidget.AsAbstractWidget;
                widgetsToKeep = enclosingWidgetAsIfWidget.TrueBranch.GetChildWidgets().Concat(enclosingWidgetAsIfWidget.FalseBranch.GetChildWidgets()).ToArray();
            }
            else
            {
                widgetsToKeep = enclosingWidget.GetChildWidgets().ToArray();
            }

            return InnerRemoveAndLeaveChildren(enclosingWidget, widgetsToKeep);
        }

        /// <summary>
        /// When custom placeholders are among the children, keeps the placeholders' children
        /// flattened in placeholder order and drops the placeholders; otherwise keeps the direct
        /// children.
        /// </summary>
        private static AbstractWidget[] GetWidgetsToKeep(AbstractWidget enclosingWidget)
        {
            IEnumerable<AbstractWidget> childWidgets = enclosingWidget.GetChildWidgets();
            IEnumerable<NRWebWidgets.CustomPlaceholderWidget> customPlaceholders = childWidgets.OfType<NRWebWidgets.CustomPlaceholderWidget>();
            if (customPlaceholders.Any())
            {
                return customPlaceholders.SelectMany(p => p.ChildWidgets).ToArray();
            }
            else
            {
                return childWidgets.ToArray();
            }
        }

        /// <summary>
        /// Removes the enclosing widget of a widget that may sit inside a custom placeholder. In
        /// that case it steps past the placeholder to the widget owning it, so the placeholder goes
        /// as well.
        /// </summary>
        public static AbstractWidget RemoveEnclosingWidgetAndItsPlaceholder(this AbstractWidget widget)
        {
            AbstractWidget enclosingWidget = (AbstractWidget)widget.GetParent();
            if (enclosingWidget is NRWebWidgets.CustomPlaceholderWidget)
            {
                enclosingWidget = (AbstractWidget)enclosingWidget.GetParent();
            }

            AbstractWidget[] widgetsToKeep = GetWidgetsToKeep(enclosingWidget);
            return InnerRemoveEnclosingWidget(widget, enclosingWidget, widgetsToKeep);
        }

        /// <summary>
        /// Variant of the above for a top-level widget passed directly; returns every kept child or
        /// the merged text.
        /// </summary>
        public static IEnumerable<AbstractWidget> RemoveWidgetAndItsPlaceholderAndLeaveChildren(this NRWebWidgets.AbstractTopLevelWidget enclosingWidget)
        {
            AbstractWidget[] widgetsToKeep = GetWidgetsToKeep(enclosingWidget);

            return InnerRemoveAndLeaveChildren(enclosingWidget, widgetsToKeep);
        }

        /// <summary>
        /// Splits the edited text widget so the selected text stands alone, and returns the new
        /// widgets holding the text before and after it. An empty selection fails the check, and
        /// selecting the whole text returns nothing and changes nothing.
        /// </summary>
        public static IEnumerable<ITextWidget> Split(this IWidgetWithEditableTextInEditModeCommandTarget target)
        {
            target.SelectedText.MustNotBeEmpty();

            ITextWidget w = (ITextWidget)target.WidgetWithEditableText;

            // The length is measured after StringUtils.NormalizeNewLines, so it counts newlines in
            // the form that function produces.
            if (target.SelectedText != w.Text)
                return w.Split(target.SelectionStart, StringUtils.NormalizeNewLines(target.SelectedText).Length);
            else
                return Enumerable.Empty<ITextWidget>();
        }

        /// <summary>
        /// For "Hello world" with start 6 and length 5, the left part "Hello " goes to a clone
        /// placed before the widget, the empty right part creates nothing, and the original keeps
        /// "world".
        /// </summary>
        private static IEnumerable<ITextWidget> Split(this ITextWidget widget, int start, int length)
        {
            List<ITextWidget> newTextWidgets = new List<ITextWidget>();

            string oldText = widget.Text;
            string left = oldText.Left(start);
            string right = oldText.Substring(start + length);
            if (!left.IsEmpty())
            {
                // cast to ITextWidget is safe because text widgets cannot
                // exist outside a parent that implements IWidgetOwner
                ITextWidget leftCopy = (ITextWidget)ObjectCloner.CloneObject(widget.AsAbstractObject, widget.AsAbstractObject.GetParent());
                leftCopy.Text = left;
                leftCopy.MoveBeforeSibling(widget);

                newTextWidgets.Add(leftCopy);
            }
            if (!right.IsEmpty())
            {
                ITextWidget rightCopy = (ITextWidget)ObjectCloner.CloneObject(widget.AsAbstractObject, widget.AsAbstractObject.GetParent());
                rightCopy.Text = right;
                rightCopy.MoveAfterSibling(widget);

                newTextWidgets.Add(rightCopy);
            }

            // The original widget keeps the selected part, so it keeps its place between the two
            // clones.
            widget.Text = oldText.Substring(start, length);

            return newTextWidgets;
        }

        /// <summary>
        /// Splits the edited text after the caret. It returns true whenever the widget is text,
        /// even when the position is at the end and no split happens.
        /// </summary>
        public static bool TrySplitAfterCaretPosition(this IWidgetWithEditableTextInEditModeCommandTarget target)
        {
            if (target.WidgetWithEditableText is ITextWidget w)
            {
                // The plus one moves the split past the character at SelectionStart: "abc" with
                // SelectionStart 0 splits at 1 into "a" and "bc".
                SplitAtPosition(w, target.SelectionStart + 1);

                return true;
            }

            return false;
        }

        private static void SplitAtPosition(this ITextWidget widget, int pos)
        {
            string oldText = widget.Text;

            // A position at or beyond the end, such as 3 for "abc", leaves the widget unchanged.
            if (pos < oldText.Length)
            {
                string beginning = oldText.Substring(0, pos);
                string end = oldText.Substring(pos);

                // cast to ITextWidget is safe because text widgets cannot
                // exist outside a parent that implements IWidgetOwner
                ITextWidget first = (ITextWidget)ObjectCloner.CloneObject(widget.AsAbstractObject, widget.AsAbstractObject.GetParent());
                // The clone goes before the original and takes the beginning, while the original
                // keeps the end.
                first.MoveBeforeSibling(widget);
                first.Text = beginning;

                widget.Text = end;
            }
        }

        #endregion

        #region Widget restructuring

        /// <summary>
        /// True only when every widget shares one parent and that parent is the text widget's
        /// parent; position is not used in the check.
        /// </summary>
        public static bool CanInsertInTheMiddle(this ITextWidget textWidget, int position, IEnumerable<AbstractWidget> widgets)
        {
            return widgets.Select(widget => widget.GetParent()).Distinct().FirstIfSingleOrDefault() == textWidget.AsAbstractObject.GetParent();
        }

        /// <summary>
        /// Puts widgets inside a text widget at position. In the middle, the original keeps the
        /// left part and a clone after it takes the right part. At position 0 the widgets go before
        /// the text; at any other position they go right after the original. For "abcd" at 2 the
        /// order becomes "ab", w1, w2, "cd".
        /// </summary>
        public static void InsertInTheMiddle(this ITextWidget textWidget, int position, IEnumerable<AbstractWidget> widgets)
        {
            widgets.Select(widget => widget.GetParent()).Distinct().FirstIfSingleOrDefault().MustBe(textWidget.AsAbstractObject.GetParent());

            string text = textWidget.Text;

            if (position != 0 && position != text.Length)
            {
                textWidget.Text = text.Left(position);

                ITextWidget newTextWidget = (ITextWidget)ObjectCloner.CloneObject(textWidget.AsAbstractObject, textWidget.AsAbstractObject.GetParent());
                newTextWidget.Text = text.LeftCut(position);
                newTextWidget.MoveAfterSibling(textWidget.AsAbstractWidget);
            }

            if (position == 0)
            {
                foreach (AbstractWidget widget in widgets)
                    widget.MoveBeforeSibling(textWidget.AsAbstractWidget);
            }
            else
            {
                // Each MoveAfterSibling places a widget right after the text and pushes earlier
                // ones right, so walking in reverse keeps the original order.
                foreach (AbstractWidget widget in widgets.Reverse())
                    widget.MoveAfterSibling(textWidget.AsAbstractWidget);
            }
        }

        #endregion

        #region Widget introspection

        /// <summary>
        /// Returns the chain from the outermost widget down to this one, built with AddFirst while
        /// walking up. The walk stops at the first ancestor that is not an AbstractWidget; with
        /// userVisibleOnly, hidden widgets are left out but the walk continues past them.
        /// </summary>
        public static IEnumerable<AbstractWidget> GetWidgetsInPath(this AbstractWidget widget, bool userVisibleOnly)
        {
            LinkedList<AbstractWidget> widgetPath = new LinkedList<AbstractWidget>();
            for (; widget != null; widget = widget.GetParent() as AbstractWidget)
                if (widget.IsUserVisible || !userVisibleOnly)
                    widgetPath.AddFirst(widget);
            return widgetPath;
        }

        public static bool CanMergeText<T>(this IEnumerable<T> target) where T : IObject
        {
            return CanMergeText(target, false);
        }

        /// <summary>
        /// True when every item is a text widget and together they form a contiguous run of at
        /// least two under one parent. Unless differences are ignored, every item must also have no
        /// name, no extended properties, and the same CSS classes and custom style as the first.
        /// </summary>
        public static bool CanMergeText<T>(this IEnumerable<T> target, bool ignoreDifferencesInWidgetProperties) where T : IObject
        {
            if (!target.All(obj => obj is ITextWidget))
            {
                return false;
            }

            IEnumerable<AbstractWidget> widgets = target.TryGetContiguousWidgets();
            // Zero or one widget, including the empty result of a failed contiguity check, gives
            // nothing to merge.
            if (widgets.IsEmptyOrSingle())
            {
                return false;
            }

            if (!ignoreDifferencesInWidgetProperties)
            {
                // All of the widgets must have no name
                if (widgets.Where(obj => !obj.Name.IsEmpty()).Any())
                {
                    return false;
                }

                // All of the widgets must have no custom properties
                if (widgets.OfType<IObjectWithExtendedProperties>().Where(obj => obj.ExtendedProperties.Any()).Any())
                {
                    return false;
                }

                // All widgets must have the same CSS classes and style
                ITextWidget w = (ITextWidget)widgets.First();
                foreach (IWidget otherW in widgets.Skip(1))
                {
                    // SequenceEqual is order-sensitive, so classes "a b" and "b a" block the
                    // merge.
                    if (!w.CssClasses.SequenceEqual(((ITextWidget)otherW).CssClasses))
                    {
                        return false;
                    }
                    if (w.CustomStyle != otherW.CustomStyle)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Preserves the first item of target as given, which need not be the first in parent
        /// order.
        /// </summary>
        public static ITextWidget MergeText<T>(this IEnumerable<T> target) where T : IObject
        {
            return target.MergeText((ITextWidget)target.First());
        }

        /// <summary>
        /// Concatenates the texts of the contiguous run into preservedWidget, prepending the
        /// preceding widgets and appending the following ones, then deletes the rest and marks
        /// preservedWidget as their replacement. For "a", "b", "c" with "b" preserved, the result
        /// is one widget holding "abc".
        /// </summary>
        public static ITextWidget MergeText<T>(this IEnumerable<T> target, ITextWidget preservedWidget) where T : IObject
        {
            IEnumerable<ITextWidget> orderedSiblings = target.TryGetContiguousWidgets().Cast<ITextWidget>();
            // The preceding widgets are reversed so the nearest is prepended first: for "x", "y",
            // then preserved "p", the text becomes "yp" and then "xyp". ToArray snapshots the list
            // before deletions change the parent.
            foreach (ITextWidget toBeDeleted in orderedSiblings.TakeWhile(w => w != preservedWidget).Reverse().ToArray())
            {
                preservedWidget.Text = toBeDeleted.Text + preservedWidget.Text;
                toBeDeleted.AsAbstractObject.Delete();    // we can't use the GenericRemoveCommand here even
                toBeDeleted.AsAbstractObject.SetReplacement(preservedWidget.AsAbstractObject);   // though the parent is an IWidgetOwner, because we're in the middle of a command.
            }

            // The following widgets are appended in order; Skip(1) leaves out the preserved widget
            // itself.
            foreach (ITextWidget toBeDeleted in orderedSiblings.SkipWhile(w => w != preservedWidget).Skip(1).ToArray())
            {
                preservedWidget.Text = preservedWidget.Text + toBeDeleted.Text;
                toBeDeleted.AsAbstractObject.Delete();    // we can't use the GenericRemoveCommand here even
                toBeDeleted.AsAbstractObject.SetReplacement(preservedWidget.AsAbstractObject);   // though the parent is an IWidgetOwner, because we're in the middle of a command.
            }

            return preservedWidget;
        }
        #endregion

        #region Bind Preview

        /// <summary>
        /// Button preview: the Example text if set, else the label's preview text, else a single
        /// space, so the result is never empty.
        /// </summary>
        public static string GetPreview(this Model.Interfaces.WebWidgetInterfaces.IButton widget)
        {
            string preview = widget.Example;
            if (StringUtils.IsEmpty(preview))
            {
                if (widget is Button b)
                {
                    preview = TryGetPreviewText(b.Label);
                }
                else if (widget is ReferenceButton rb)
                {
                    preview = TryGetPreviewText(rb.Label);
                }
            }
            if (StringUtils.IsEmpty(preview))
                preview = " ";

            return preview;
        }

        /// <summary>
        /// Inline expression preview: the Example text if set, else the value's preview text, else
        /// the literal word "Expression".
        /// </summary>
        public static string GetPreview(this Model.Interfaces.IInlineExpressionWidget widget)
        {
            string preview = widget.Example;
            if (StringUtils.IsEmpty(preview))
            {
                if (widget is INonReferenceInlineExpressionWidget value)
                {
                    preview = TryGetPreviewText(value.Value);
                }
                else if (widget is ReferenceInlineExpression rier)
                {
                    preview = TryGetPreviewText(rier.Value);
                }
            }
            if (StringUtils.IsEmpty(preview))
                preview = "Expression";

            return preview;
        }

        /// <summary>
        /// Inverse of ToExpression. It optionally trims whitespace, strips double quotes at both
        /// ends, and turns doubled quotes into single ones, so "a""b" in quotes gives a"b. A null
        /// input gives "".
        /// </summary>
        public static string FromExpression(this string s, bool trimSpaces = true)
        {
            s = s ?? String.Empty;
            if (trimSpaces)
                s = s.Trim();
            return s.Trim('"').Replace(@"""""", @"""");
        }

        /// <summary>
        /// Quotes a string as a text literal by doubling inner quotes and wrapping the result in
        /// quotes: a"b gives "a""b". A null input gives "" in quotes.
        /// </summary>
        public static string ToExpression(this string s)
        {
            s = s ?? String.Empty;
            return @"""" + s.Replace(@"""", @"""""") + @"""";
        }

        /// <summary>
        /// Reference expressions are previewed from their text with the quoting removed; any other
        /// expression is previewed from its root element, and null gives null.
        /// </summary>
        public static string TryGetPreviewText(this AbstractExpression expr, bool trimSpaces = true)
        {
            if (expr is ReferenceExpression referenceExpression)
            {
                return referenceExpression.Text.FromExpression(trimSpaces);
            }

            if (expr != null)
                return expr.RootExpressionElement.TryGetPreviewText();

            return null;
        }

        /// <summary>
        /// Reduces an expression element to display text by trying, in order: literals, +
        /// concatenation, defaults of referenced variables, identifier values of static records,
        /// entity-get calls, a few built-in format functions, a few recognised user functions, and
        /// attribute references. It returns null when none apply.
        /// </summary>
        private static string TryGetPreviewText(this ExpressionElement expr)
        {
            if (expr == null)
                return null;

            if (expr is Literal literal)
            {
                // Remove quotes around dates
                if (literal is DateLiteral || literal is DateTimeLiteral)
                {
                    // Date literals carry one delimiter character on each side, which Substring(1,
                    // Length - 2) drops, so a value of length 12 keeps its inner 10 characters.
                    return literal.Value.Substring(1, literal.Value.Length - 2);
                }

                return literal.Value;
            }

            // C# concatenation treats null as empty, so a side that cannot be reduced disappears:
            // "Hi " plus an unknown value previews as "Hi ".
            if (expr is BinaryOperation binaryExpression && binaryExpression.Operator == BinaryOperator.Plus)
            {
                // always return a string when plus-ing (even with nulls)
                return binaryExpression.LeftSide.TryGetPreviewText()
                    + binaryExpression.RightSide.TryGetPreviewText();
            }

            // A variable or parameter with a default value is previewed through that default
            // expression.
            IObjectWithDefaultValue objWithDefaultValue = expr.TryGetReferedVariable() as IObjectWithDefaultValue;
            if (objWithDefaultValue != null)
            {
                return objWithDefaultValue.DefaultValue.TryGetPreviewText();
            }

            // A static record is shown by the value of its entity's identifier attribute, and only
            // when that entity has an identifier.
            AbstractStaticRecord fromStaticRecord = expr.TryGetStaticRecord();
            if (fromStaticRecord != null && ((AbstractEntity)fromStaticRecord.GetParent()).GetIdentifier() != null)
            {
                return fromStaticRecord.GetValueForAttribute(((AbstractEntity)fromStaticRecord.GetParent()).GetIdentifier()).TryGetPreviewText();
            }

            // The pair's First is the static record being read and Second the attribute; with no
            // record, the attribute falls back to sample and static data through
            // InnerGetPreviewText.
            Pair<AbstractStaticRecord, AbstractEntityAttribute> tryGetGetEntityAttrSR = expr.TryGetGetEntityCompoundCall();
            if (tryGetGetEntityAttrSR != null)
            {
                if (tryGetGetEntityAttrSR.First != null)
                {
                    return tryGetGetEntityAttrSR.First.GetValueForAttribute(tryGetGetEntityAttrSR.Second).TryGetPreviewText();
                }
                else
                {
                    return InnerGetPreviewText(expr, tryGetGetEntityAttrSR.Second);
                }
            }

            CallFunction cf = expr as CallFunction;
            if (cf != null)
            {
                // Arguments are counted once, so missing trailing arguments become null or a
                // default separator.
                int argumentsCount = cf.Arguments.Count();

                string bit = expr.TryGetBuiltinFunctionCall();
                if (bit != null)
                {
                    switch (bit)
                    {
                        // FormatCurrency is formatted fully only when both the value and the
                        // decimals parse. Otherwise it shows the raw value when there is no
                        // symbol, or the symbol, a space and the value; a value of "3.5" with
                        // symbol "$" and unparsable decimals gives "$ 3.5".
                        case "FormatCurrency":
                            {
                                string value = argumentsCount < 1 ? null : cf.Arguments.First().ArgumentExpressionElement.TryGetPreviewText();
                                string symbol = argumentsCount < 2 ? null : cf.Arguments.Second().ArgumentExpressionElement.TryGetPreviewText();
                                string decimals = argumentsCount < 3 ? null : cf.Arguments.Third().ArgumentExpressionElement.TryGetPreviewText();
                                string symbolPosition = argumentsCount < 4 ? null : cf.Arguments.Fourth().ArgumentExpressionElement.TryGetPreviewText();
                                string thousandsSeparator = argumentsCount < 5 ? null : cf.Arguments.Fifth().ArgumentExpressionElement.TryGetPreviewText();

                                decimal valueAsDecimal;
                                int decimalsAsInt;
                                if (!StringUtils.IsEmpty(value) && decimal.TryParse(value, System.Globalization.NumberStyles.Currency, Constants.DecimalFormatProvider, out valueAsDecimal)
                                    && !StringUtils.IsEmpty(decimals) && int.TryParse(decimals, System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out decimalsAsInt))
                                {
                                    return ScriptableBuiltInFunction.FormatCurrency(valueAsDecimal, symbol ?? "", decimalsAsInt, symbolPosition ?? "", thousandsSeparator ?? "");
                                }
                                else if (!StringUtils.IsEmpty(value) && StringUtils.IsEmpty(symbol))
                                {
                                    return value;
                                }
                                else if (!StringUtils.IsEmpty(value))
                                {
                                    return symbol + " " + value;
                                }

                                // With no value, control leaves the switch and goes on to the
                                // user-function and attribute checks.
                                break;
                            }
                        // FormatDecimal is formatted only when the value and decimals parse,
                        // otherwise the raw value is shown; an empty value falls through.
                        case "FormatDecimal":
                            {
                                string value = argumentsCount < 1 ? null : cf.Arguments.First().ArgumentExpressionElement.TryGetPreviewText();
                                string decimals = argumentsCount < 2 ? null : cf.Arguments.Second().ArgumentExpressionElement.TryGetPreviewText();
                                string decimalSeparator = argumentsCount < 3 ? null : cf.Arguments.Third().ArgumentExpressionElement.TryGetPreviewText();
                                string thousandsSeparator = argumentsCount < 4 ? null : cf.Arguments.Fourth().ArgumentExpressionElement.TryGetPreviewText();

                                decimal valueAsDecimal;
                                int decimalsAsInt;
                                if (!StringUtils.IsEmpty(value) && decimal.TryParse(value, System.Globalization.NumberStyles.Number, Constants.DecimalFormatProvider, out valueAsDecimal)
                                    && !StringUtils.IsEmpty(decimals) && int.TryParse(decimals, System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out decimalsAsInt))
                                {
                                    return ScriptableBuiltInFunction.FormatDecimal(valueAsDecimal, decimalsAsInt, decimalSeparator ?? "", thousandsSeparator ?? "");
                                }
                                else if (!StringUtils.IsEmpty(value))
                                {
                                    return value;
                                }

                                break;
                            }
                        // Both date functions share this block. The separators default to " " and
                        // ":" when the argument is absent, and a value that does not parse is
                        // returned as it is, possibly null.
                        case "FormatFullDateTime":
                        case "FormatFullDate":
                            {
                                string value = argumentsCount < 1 ? null : cf.Arguments.First().ArgumentExpressionElement.TryGetPreviewText();
                                string firstSeparator = argumentsCount < 2 ? " " : cf.Arguments.Second().ArgumentExpressionElement.TryGetPreviewText();
                                string secondSeparator = argumentsCount < 3 ? ":" : cf.Arguments.Third().ArgumentExpressionElement.TryGetPreviewText();

                                DateTime valueAsDate;

                                // DateTime.TryParse without a provider parses using the current
                                // culture.
                                if (!StringUtils.IsEmpty(value) && DateTime.TryParse(value, out valueAsDate))
                                {
                                    if (bit == "FormatFullDateTime")
                                    {
                                        return ScriptableBuiltInFunction.FormatFullDateTime(valueAsDate, firstSeparator, secondSeparator);
                                    }
                                    else
                                    {
                                        return ScriptableBuiltInFunction.FormatFullDate(valueAsDate, firstSeparator);
                                    }
                                }
                                else
                                {
                                    return value;
                                }
                            }
                        case "FormatDateTime":
                            {
                                string value = argumentsCount < 1 ? null : cf.Arguments.First().ArgumentExpressionElement.TryGetPreviewText();
                                string separator = argumentsCount < 2 ? " " : cf.Arguments.Second().ArgumentExpressionElement.TryGetPreviewText();

                                DateTime valueAsDate;

                                if (!StringUtils.IsEmpty(value) && DateTime.TryParse(value, out valueAsDate))
                                {
                                    return ScriptableBuiltInFunction.FormatDateTime(valueAsDate, separator);
                                }
                                else
                                {
                                    return value;
                                }
                            }

                        case "Year":
                            // Only an expression whose whole text, ignoring whitespace, is
                            // Year(CurrDate()) previews as the current year; any other Year call
                            // falls through.
                            if (expr == expr.OwnerExpression.RootExpressionElement
                                    && expr.OwnerExpression.GetText().WithoutWhiteSpace() == "Year(CurrDate())")
                                return DateTime.Now.Year.ToString();
                            break;

                        case "If":
                            // If previews its second argument, the true value, whatever the
                            // condition.
                            if (argumentsCount > 1)
                            {
                                return cf.Arguments.Second().ArgumentExpressionElement.TryGetPreviewText();
                            }
                            break;
                    }
                }
            }

            // A user function call is compared with actions the expression's provider can locate;
            // each lookup may return null, and that case is skipped.
            IExecuteActionTarget tryGetUDFCall = expr.TryGetUDFCall();
            if (tryGetUDFCall != null)
            {
                AbstractReferenceAction prettyFormatDateTime = expr.OwnerExpression.GetIntelliWarpProvider().TryGetDateTimePrettyFormat();
                if (prettyFormatDateTime != null && tryGetUDFCall == prettyFormatDateTime)
                {
                    return DateTime_PrettyFormat((CallFunction)expr);
                }

                AbstractReferenceAction prettyFormatDate = expr.OwnerExpression.GetIntelliWarpProvider().TryGetDatePrettyFormat();
                if (prettyFormatDate != null && tryGetUDFCall == prettyFormatDate)
                {
                    return Date_PrettyFormat((CallFunction)expr);
                }

                AbstractReferenceAction getApplicationName = expr.OwnerExpression.GetIntelliWarpProvider().TryGetRichWidgetsGetApplicationName();
                if (getApplicationName != null && tryGetUDFCall == getApplicationName)
                {
                    // The application name preview is the owning ESpace name passed through
                    // ToLabel.
                    return expr.OwnerExpression.OwnerESpace.Name.ToLabel();
                }
            }

            // Last resort: an attribute reference previews through sample data, static data or its
            // name.
            AbstractAttribute tryGetAttribute = expr.TryGetAttribute();
            if (tryGetAttribute != null)
            {
                return InnerGetPreviewText(expr, tryGetAttribute);
            }

            return null;
        }

        /// <summary>
        /// Splits the reduced Style text on spaces into class names; with no Style it returns an
        /// empty array.
        /// </summary>
        public static string[] GetWidgetWithFormattingCssClasses(this IWidgetWithFormatting widget)
        {
            var style = widget.Style;
            if (style != null)
            {
                return style.TryGetPreviewText().SafeSplit(' ');
            }
            return new string[0];
        }

        /// <summary>
        /// Relative date-time text. Under a day apart it shows the first five characters of
        /// FormatTime; in the same year it shows the day and a three-letter month slice; in any
        /// other year it returns FormatShortDate at once. Under 31 days a parenthesised distance is
        /// appended.
        /// </summary>
        private static string DateTime_PrettyFormat(CallFunction function)
        {
            // Doing a pretty format of a date time variable
            ArgumentExpression argument = function.Arguments.FirstOrDefault();
            string argumentText = argument == null ? null : argument.ArgumentExpressionElement.TryGetPreviewText();
            // A missing argument becomes NullDate, which the next step replaces with five minutes
            // before now.
            DateTime date = argumentText == null ? ScriptableBuiltInFunction.NullDate() : ScriptableBuiltInFunction.TextToDateTime(argumentText);

            // Convert Invalid Argument to 5 minutes ago
            if (date == ScriptableBuiltInFunction.NullDate())
                date = DateTime.Now.AddMinutes(-5.0);

            String theReturna;

            DateTime dtDateNow = DateTime.Now;
            bool isFuture = dtDateNow < date;
            TimeSpan oTs = isFuture ? date - dtDateNow : dtDateNow - date;

            // The casts truncate: a gap of 1 day 23 hours gives totalDays 1 and totalHours 47.
            int totalDays = (int)oTs.TotalDays;
            int totalHours = (int)oTs.TotalHours;
            int totalMinutes = (int)oTs.TotalMinutes;

            // totalDays below 1 means under 24 hours apart, even across midnight.
            if (totalDays < 1)
            {
                // The same day
                theReturna = ScriptableBuiltInFunction.FormatTime(date, ":").Substring(0, 5);
            }
            else if ((date.Year == dtDateNow.Year) && date != dtDateNow) // If it's not the same time, but in the same year     
            {
                String theFormat = ScriptableBuiltInFunction.FormatMonthDayDate(date, "-");
                // The month part is the three characters after the first "-" in
                // FormatMonthDayDate's output, following the day number.
                theReturna = date.Day.ToString() + " " + theFormat.Substring(theFormat.IndexOf("-") + 1, 3);
            }
            else
            {
                // another year...
                return ScriptableBuiltInFunction.FormatShortDate(date, "/");
            }

            if ((totalDays < 31))
            {
                // A future date at most one minute away gets no parenthesis at all.
                if (!isFuture || totalMinutes > 1) // could be "just now" if isFuture
                {
                    theReturna += " (";

                    String futureTxt = isFuture ? "in " : String.Empty;
                    bool shouldOutputAgoText = false;

                    // Thresholds worked through: 20 days gives Math.Round(2.857), so "3 weeks
                    // ago"; 5 days gives "5 days ago"; totalDays 1 gives "yesterday" or
                    // "tomorrow"; 3 hours gives "3 hours ago"; 90 minutes gives "one hour ago"; 30
                    // minutes gives "30 minutes ago"; 1 minute gives "just now".
                    if (totalDays >= 15)
                    {
                        theReturna += futureTxt + Math.Round(totalDays / 7.0).ToString() + " weeks";
                        shouldOutputAgoText = true;
                    }
                    else if (totalDays > 1)
                    {
                        theReturna += futureTxt + totalDays.ToString() + " days";
                        shouldOutputAgoText = true;
                    }
                    else if (totalHours >= 24)
                    {
                        if (isFuture)
                        {
                            theReturna += "tomorrow";
                        }
                        else
                        {
                            theReturna += "yesterday";
                        }
                    }
                    else if (totalHours > 1)
                    {
                        theReturna += futureTxt + totalHours.ToString() + " hours";
                        shouldOutputAgoText = true;
                    }
                    else if (totalMinutes >= 60)
                    {
                        theReturna += futureTxt + "one hour";
                        shouldOutputAgoText = true;
                    }
                    else if (totalMinutes > 1)
                    {
                        theReturna += futureTxt + totalMinutes.ToString() + " minutes";
                        shouldOutputAgoText = true;
                    }
                    else
                    {
                        theReturna += "just now";
                    }

                    // "ago" is added only for past dates after a counted phrase; yesterday,
                    // tomorrow and just now close with a bare parenthesis.
                    if (!isFuture && shouldOutputAgoText)
                    {
                        theReturna += " ago)";
                    }
                    else
                    {
                        theReturna += ")";
                    }
                }
            }

            return theReturna;
        }

        /// <summary>
        /// Relative date text: "today", then "yesterday" or "tomorrow", then for past dates in the
        /// current year the day and month with a distance under 31 days; every other date returns
        /// FormatShortDate.
        /// </summary>
        private static string Date_PrettyFormat(CallFunction function)
        {
            // Doing a pretty format of a date time variable
            ArgumentExpression argument = function.Arguments.FirstOrDefault();
            string argumentText = argument == null ? null : argument.ArgumentExpressionElement.TryGetPreviewText();
            DateTime date = argumentText == null ? ScriptableBuiltInFunction.NullDate() : ScriptableBuiltInFunction.TextToDateTime(argumentText);

            // Convert Invalid Argument to 5 days ago
            if (date == ScriptableBuiltInFunction.NullDate())
                date = DateTime.Now.AddDays(-5.0);

            string theReturna = String.Empty;

            DateTime dtDateNow = DateTime.Now;
            bool isFuture = dtDateNow < date;
            TimeSpan oTs = isFuture ? date - dtDateNow : dtDateNow - date;

            int totalDays = (int)oTs.TotalDays;

            // totalDays 0 with the same day of month gives "today"; a gap under a day that crosses
            // midnight falls to the next check.
            if (totalDays == 0 && dtDateNow.Day == date.Day)
            {
                return "today";
            }

            // Gaps of 0 or 1 whole days that are not today give "yesterday" or "tomorrow".
            if (totalDays <= 1)
            {
                return isFuture ? "tomorrow" : "yesterday";
            }

            // Only past dates in the current year get the day and month form; future dates in the
            // same year return the short date.
            if ((date.Year == dtDateNow.Year) && date < dtDateNow) // If it's not the same time, but in the same year     
            {
                String theFormat = ScriptableBuiltInFunction.FormatMonthDayDate(date, "-");
                theReturna = date.Day.ToString() + " " + theFormat.Substring(theFormat.IndexOf("-") + 1, 3);
            }
            else
            {
                // another date...
                return ScriptableBuiltInFunction.FormatShortDate(date, "/");
            }

            // Example: 20 days ago appends "(3 weeks ago)" and 5 days ago appends "(5 days ago)";
            // from 31 days on, only the day and month remain.
            if ((totalDays < 31) && date < dtDateNow)
            {
                theReturna += isFuture ? " (in " : "(";

                if (totalDays >= 15)
                    theReturna += Math.Round(totalDays / 7.0).ToString() + " weeks";
                else
                    theReturna += totalDays.ToString() + " days";

                theReturna += isFuture ? ")" : " ago)";
            }

            return theReturna;
        }

        /// <summary>
        /// Attribute preview fallback chain: the sample record's non-empty value, then the first
        /// static record's non-empty preview value, then alias-qualified names for _2 and _3
        /// references. Next comes the record's pretty name plus the attribute name when the master
        /// entity in context differs from the attribute's entity, and finally the attribute name
        /// alone.
        /// </summary>
        internal static string InnerGetPreviewText(ExpressionElement expr, AbstractAttribute attr)
        {
            AbstractEntity e = attr.GetParent() as AbstractEntity;
            if (e != null)
            {
                AbstractSampleRecord sr = e.GetSampleRecord();
                if (sr != null)
                {
                    // SingleOrDefault throws when the sample record has several values for the
                    // same attribute.
                    AbstractSampleRecordAttributeValue value = sr.GetAttributeValues().SingleOrDefault(av => av.GetAttribute() == attr) as AbstractSampleRecordAttributeValue;
                    if (value != null)
                    {
                        string text = value.Value;
                        if (!text.IsEmpty())
                            return text;
                    }
                }

                // Static records are ordered by their own comparison, and the first in that order
                // supplies the value.
                AbstractStaticRecord baseSR = e.GetStaticRecords().OrderBy(sr => sr).FirstOrDefault();
                if (baseSR != null)
                {
                    AbstractStaticRecordAttributeValue attrValue = baseSR.GetAttributeValues().SingleOrDefault(av => av.GetAttribute() == attr) as AbstractStaticRecordAttributeValue;
                    if (attrValue != null)
                    {
                        string text = attrValue.Value.TryGetPreviewText();
                        if (!text.IsEmpty())
                            return text;
                    }
                }

                if (expr != null)
                {
                    // For example, expression text containing ".Customer_2." previews as the
                    // record's pretty name, then "_2 ", then the attribute name.
                    if (expr.OwnerExpression.GetText().Contains(@"." + attr.GetParent().Name + @"_2."))
                        return attr.ParentRecord.GetPrettyName() + "_2 " + attr.Name;

                    if (expr.OwnerExpression.GetText().Contains(@"." + attr.GetParent().Name + @"_3."))
                        return attr.ParentRecord.GetPrettyName() + "_3 " + attr.Name;

                    AbstractEntity tpdMasterEntity = null;
                    // The master entity comes from the enclosing composite widget when there is
                    // one, otherwise from the data set behind the expression.
                    ICompositeWidget tpdParentCompositeWidget = expr.OwnerExpression.FindParent<ICompositeWidget>();

                    if (tpdParentCompositeWidget != null)
                    {
                        tpdMasterEntity = tpdParentCompositeWidget.GetMasterEntity();
                    }
                    else
                    {
                        AbstractDataSet ds = expr.OwnerExpression.TryGetDataSet();
                        if (ds != null)
                        {
                            tpdMasterEntity = ds.GetMasterEntity();
                        }
                    }

                    if (tpdMasterEntity != null && tpdMasterEntity != attr.GetParent())
                    {
                        return attr.ParentRecord.GetPrettyName() + @" " + attr.Name;
                    }
                }
            }

            return attr.Name;
        }

        /// <summary>
        /// Reads the widget's one expression property and returns the attribute it references. A
        /// widget with no expression property, or with a null value, gives null; one with several
        /// makes SingleOrDefault throw.
        /// </summary>
        public static AbstractAttribute TryGetAttribute(this Model.Interfaces.IInlineExpressionWidget widget)
        {
            IExpressionPropertyDescriptor pd = widget.AsAbstractObject.Properties.OfType<IExpressionPropertyDescriptor>().SingleOrDefault();
            if (pd != null)
            {
                AbstractExpression expr = (AbstractExpression)pd.AsPropertyDescriptor.GetValue(widget);
                if (expr != null)
                {
                    return expr.TryGetAttribute();
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the widget's single variable; none gives null, and several make SingleOrDefault
        /// throw.
        /// </summary>
        public static AbstractAttribute TryGetAttribute(this IWidgetWithVariables widget)
        {
            AbstractExpression variable = widget.GetVariables().SingleOrDefault();
            if (variable != null)
            {
                return variable.TryGetAttribute();
            }

            return null;
        }

        /// <summary>
        /// True when any variable is a parsed expression that is itself a variable whose associated
        /// object is a reference parameter.
        /// </summary>
        public static bool IsBoundToReferenceParameter(this IWidgetWithVariables widget)
        {
            // this should be changed to something more robust. Adding an extra metadata attribute like ‘BoundToReferenceParameter'
            return widget.GetVariables().Any(v => v is ParsedExpression && ((ParsedExpression)v).IsAVariable && ((ParsedExpression)v).AssociatedObject is AbstractReferenceParameter);
        }

        /// <summary>
        /// Entity of the table's master source; a missing table, source or non-entity source gives
        /// null, and a zombie entity is treated as absent.
        /// </summary>
        public static AbstractEntity GetMasterEntity(this AbstractDataSet dataSet)
        {
            AbstractEntity entity = dataSet.Table != null && dataSet.Table.MasterSource != null ?
                dataSet.Table.MasterSource.Source as AbstractEntity : null;

            if (entity != null && entity.IsZombie)
                entity = null;

            return entity;
        }

        /// <summary>
        /// Zombie entities found by the search are reported as null.
        /// </summary>
        public static AbstractEntity GetMasterEntity(this ICompositeWidget compositeWidget)
        {
            AbstractEntity result = compositeWidget.InnerGetMasterEntity();
            return (result != null && result.IsZombie) ? null : result;
        }

        /// <summary>
        /// Search order for the master entity: explicit MasterEntity, the data set, the first data
        /// cell of a TableRecords, the first attribute cell of a single-record table, then one
        /// inline expression or one variable widget anywhere inside. ElementType is the final
        /// fallback.
        /// </summary>
        private static AbstractEntity InnerGetMasterEntity(this ICompositeWidget compositeWidget)
        {
            if (compositeWidget.MasterEntity != null)
                return compositeWidget.MasterEntity;

            AbstractDataSet dataSet = compositeWidget.TryGetDataSet();
            if (dataSet != null)
            {
                AbstractEntity entity = dataSet.GetMasterEntity();
                if (entity != null)
                    return entity;
            }

            TableRecords asTableRecords = compositeWidget as TableRecords;
            if (asTableRecords != null && asTableRecords.DataRow != null)
            {
                TableRecordsDataCell firstCell = asTableRecords.DataRow.Cells.FirstOrDefault();
                if (firstCell != null)
                {
                    // FirstIfSingleOrDefault uses a cell only when it holds exactly one inline
                    // expression; two expressions give null and the search moves on.
                    InlineExpression ier = firstCell.GetAllChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();
                    if (ier != null)
                    {
                        AbstractAttribute attr = ier.Value.TryGetAttribute();
                        if (attr != null)
                        {
                            AbstractEntity entity = attr.GetParent() as AbstractEntity;
                            if (entity != null)
                                return entity;
                        }
                    }

                    IWidgetWithVariables variable = firstCell.GetAllChildrenOfType<IWidgetWithVariables>().FirstIfSingleOrDefault();
                    if (variable != null)
                    {
                        AbstractAttribute attr = variable.TryGetAttribute();
                        if (attr != null)
                        {
                            AbstractEntity entity = attr.GetParent() as AbstractEntity;
                            if (entity != null)
                                return entity;
                        }
                    }
                }
            }

            AbstractSingleRecordTable asSingleRecordTable = compositeWidget as AbstractSingleRecordTable;
            if (asSingleRecordTable != null)
            {
                AbstractRow firstRow = asSingleRecordTable.AllRows.FirstOrDefault();
                if (firstRow != null)
                {
                    // Every cell is cast to AbstractSingleRecordCell to read its Type, so a
                    // single-record table holding other cells would throw.
                    AbstractCell attributeCell = firstRow.AllCells.FirstOrDefault(cell => ((AbstractSingleRecordCell)cell).Type == SingleRecordCellType.ATTRIBUTE);
                    if (attributeCell != null)
                    {
                        InlineExpression ier = attributeCell.GetAllChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();
                        if (ier != null)
                        {
                            AbstractAttribute attr = ier.TryGetAttribute();
                            if (attr != null)
                            {
                                AbstractEntity entity = attr.GetParent() as AbstractEntity;
                                if (entity != null)
                                    return entity;
                            }
                        }

                        IWidgetWithVariables variable = attributeCell.GetAllChildrenOfType<IWidgetWithVariables>().FirstIfSingleOrDefault();

                        if (variable != null)
                        {
                            AbstractAttribute attr = variable.TryGetAttribute();
                            if (attr != null)
                            {
                                AbstractEntity entity = attr.GetParent() as AbstractEntity;
                                if (entity != null)
                                    return entity;
                            }
                        }
                    }
                }
            }

            // Exactly one inline expression in the whole widget is required; zero or several skip
            // this step.
            IInlineExpressionWidget inlineExpressionWidget = compositeWidget.AsAbstractWidget.GetAllChildrenOfType<IInlineExpressionWidget>().FirstIfSingleOrDefault();
            if (inlineExpressionWidget != null)
            {
                AbstractAttribute attr = inlineExpressionWidget.TryGetAttribute();
                if (attr != null)
                {
                    AbstractEntity entity = attr.GetParent() as AbstractEntity;
                    if (entity != null)
                        return entity;
                }
            }

            IWidgetWithVariables variableWidget = compositeWidget.AsAbstractWidget.GetAllChildrenOfType<IWidgetWithVariables>().FirstIfSingleOrDefault();
            if (variableWidget != null)
            {
                AbstractAttribute attr = variableWidget.TryGetAttribute();
                if (attr != null)
                {
                    AbstractEntity entity = attr.GetParent() as AbstractEntity;
                    if (entity != null)
                        return entity;
                }
            }

            return compositeWidget.ElementType.GetMasterEntity();
        }

        /// <summary>
        /// Each later check overrides the earlier one, so composite behaviour wins over the record
        /// list, which wins over the single record.
        /// </summary>
        public static AbstractExpression TryGetSourceExpression(this AbstractWidget widget)
        {
            AbstractExpression sourceRecord = null;

            IRecordCompositeWidget compositeWidget = widget as IRecordCompositeWidget;
            if (compositeWidget != null)
                sourceRecord = compositeWidget.SourceRecord;

            IRecordListCompositeWidget compositeWidget2 = widget as IRecordListCompositeWidget;
            if (compositeWidget2 != null)
                sourceRecord = compositeWidget2.SourceRecordList;

            if (widget.BehavesAs<ICompositeWidget>())
                sourceRecord = widget.GetDataSource();

            return sourceRecord;
        }

        public static AbstractDataSet TryGetDataSet(this AbstractWidget widget)
        {
            AbstractExpression recordListWidget = widget.TryGetSourceExpression();
            if (recordListWidget != null)
                return recordListWidget.TryGetDataSet();

            return null;
        }

        public static AbstractDataSet TryGetDataSet(this ICompositeWidget widget)
        {
            return widget.AsAbstractWidget.TryGetDataSet();
        }

        public static AbstractType TryGetDataSourceElementType(this ICompositeWidget widget)
        {
            return widget.AsAbstractWidget.TryGetDataSourceElementType();
        }

        /// <summary>
        /// Unwraps list types to their element type; a missing source or type gives null.
        /// </summary>
        public static AbstractType TryGetDataSourceElementType(this AbstractWidget widget)
        {
            AbstractExpression sourceExpression = widget.TryGetSourceExpression();
            if (sourceExpression == null || sourceExpression.Type == null)
                return null;

            ListType sourceIsList = sourceExpression.Type.Type as ListType;
            if (sourceIsList != null)
                return sourceIsList.ElementType;

            return sourceExpression.Type.Type;
        }

        /// <summary>
        /// Resolves the expression's single variable scope entry and returns the owner of its scope
        /// ancestor when that owner is a data set.
        /// </summary>
        public static AbstractDataSet TryGetDataSet(this AbstractExpression expr)
        {
            ScopeEntry scopeEntry = expr.TryGetSingleVariableScopeEntry();
            if (scopeEntry == null)
            {
                return null;
            }

            ScopeEntry queryScopeEntry = scopeEntry.GetScopeEntryAncestor();

            return queryScopeEntry.OwnerObject as AbstractDataSet;
        }

        /// <summary>
        /// Same resolution as TryGetDataSet, but it returns the ancestor's owner as a view data
        /// source with fetch status.
        /// </summary>
        public static IViewDataSourceWithDataFetchStatus TryGetViewDataSource(this AbstractExpression expr)
        {
            ScopeEntry scopeEntry = expr.TryGetSingleVariableScopeEntry();
            if (scopeEntry == null)
            {
                return null;
            }

            ScopeEntry queryScopeEntry = scopeEntry.GetScopeEntryAncestor();

            return queryScopeEntry.OwnerObject as IViewDataSourceWithDataFetchStatus;
        }

        /// <summary>
        /// Climbs scope parents from the variable's entry until an owner implements the type
        /// hierarchy root interface.
        /// </summary>
        public static ITreeElementWithTypeHierarchyRoot TryGetTreeElementWithTypeHierarchyRoot(this AbstractExpression expr)
        {
            ScopeEntry scopeEntry = expr.TryGetSingleVariableScopeEntry();
            while (scopeEntry != null)
            {
                if (scopeEntry.OwnerObject is ITreeElementWithTypeHierarchyRoot treeElementWithTypeHierarchy)
                    return treeElementWithTypeHierarchy;

                scopeEntry = scopeEntry.Parent;
            }

            return null;
        }

        #endregion

        #region Functions that try to evaluate certain things

        /// <summary>
        /// Reference expressions are answered by AsBooleanLiteral; everything else is evaluated
        /// from the root element.
        /// </summary>
        public static bool? TryEvaluateBooleanExpression(this AbstractExpression expression, AbstractWebBlockInstance argumentsOwner)
        {
            // as opposed to most TryGet methods, this one can return false indicating that we've
            // succesfully calculated the expression, but it evaluates to False, not True
            if (expression is Expressions.ReferenceExpression)
                return expression.AsBooleanLiteral();
            else
                return TryEvaluateBooleanExpression(expression.RootExpressionElement, argumentsOwner);
        }

        /// <summary>
        /// Evaluates only a boolean literal, or "input parameter = static record" (or "&lt;&gt;"),
        /// against the block instance's argument. For example, with argument Modes.Edit, "Mode =
        /// Modes.Edit" gives true and "Mode &lt;&gt; Modes.Edit" gives false. Any other shape gives
        /// null.
        /// </summary>
        public static bool? TryEvaluateBooleanExpression(this ExpressionElement expression, AbstractWebBlockInstance argumentsOwner)
        {
            // as opposed to most TryGet methods, this one can return false indicating that we've
            // succesfully calculated the expression, but it evaluates to False, not True
            bool not = false;

            if (expression is BooleanLiteral)
            {
                return ((BooleanLiteral)expression).AsBooleanLiteral();    // we need to know wether it was falsely true, or actually true, as in 'true = GetBool(false)'
            }
            else if (!(expression is BinaryOperation))
            {
                return null;
            }
            else if (((BinaryOperation)expression).Operator == BinaryOperator.NEq)
            {
                not = true;
            }
            else if (((BinaryOperation)expression).Operator != BinaryOperator.Eq)
            {
                return null;
            }

            IInputParameter param = ((BinaryOperation)expression).LeftSide.TryGetReferedVariable() as IInputParameter;
            if (param == null)
            {
                return null;
            }

            AbstractStaticRecord trueRecord = ((BinaryOperation)expression).RightSide.TryGetStaticRecord();
            if (trueRecord == null)
            {
                return null;
            }

            // The callers in this file pass null here, so for them only literals and reference
            // expressions produce a value.
            if (argumentsOwner == null)
                return null;

            // SingleOrDefault throws if two arguments bind the same parameter.
            Argument argument = argumentsOwner.Arguments.SingleOrDefault(arg => arg.Parameter == param);
            if (argument == null)
            {
                return null;
            }

            AbstractStaticRecord providedRecord = argument.Value.TryGetStaticRecord();
            if (providedRecord == null)
            {
                return null;
            }

            if (not)
            {
                return !(providedRecord == trueRecord);
            }
            else
            {
                return providedRecord == trueRecord;
            }
        }

        #endregion

        #region try to merge

        /// <summary>
        /// True for objects whose position in their parent is fixed by structure: If branches,
        /// placeholder arguments, custom placeholders, cells and rows.
        /// </summary>
        public static bool HasSpecialOrdering(this IObject obj)
        {
            return (obj is IIfBranchWidget) || (obj is IPlaceholderArgumentWidget) || (obj is IWebCustomPlaceholderWidget) ||
                (obj is Model.Interfaces.WebWidgetInterfaces.IAbstractCell) || (obj is Model.Interfaces.WebWidgetInterfaces.IAbstractRow);
        }

        #endregion

        #region Support IGridChildWidget and IGridChildWidgetWithHeight

        /// <summary>
        /// Looks the property up by name; the other descriptor getters below follow the same rule
        /// with their own names.
        /// </summary>
        public static PropertyDescriptors.PropertyDescriptor GetWidthPropertyDescriptor(this IGridChildWidget widget)
        {
            return widget.AsAbstractWidget.GetPropertyByName("Width");
        }

        public static PropertyDescriptors.PropertyDescriptor GetHeightPropertyDescriptor(this IGridChildWidgetWithHeight widget)
        {
            return widget.AsAbstractWidget.GetPropertyByName("Height");
        }

        public static PropertyDescriptors.PropertyDescriptor GetMarginLeftPropertyDescriptor(this IGridChildWidget widget)
        {
            return widget.AsAbstractWidget.GetPropertyByName("MarginLeft");
        }

        public static PropertyDescriptors.PropertyDescriptor GetMarginTopPropertyDescriptor(this IGridChildWidget widget)
        {
            return widget.AsAbstractWidget.GetPropertyByName("MarginTop");
        }

        #endregion

        /// <summary>
        /// Null-safe: a null widget or null text counts as not ending with a newline.
        /// </summary>
        public static bool EndsWithNewline(this ITextWidget textWidget)
        {
            return textWidget != null && textWidget.Text != null && textWidget.Text.EndsWith("\n");
        }

        /// <summary>
        /// Tries to merge a text widget with its neighbours. The previous one is excluded if it
        /// ends with a newline, and the next one if this widget does, so lines stay apart. It tries
        /// all three, then previous with this, then this with next, and selects the merged text
        /// with the original text's new range, or returns null.
        /// </summary>
        public static CommandResult TryMergeWithSiblings(this ITextWidget textWidget)
        {
            const bool IGNORE_DIFFERENCES_IN_WIDGET_PROPERTIES = false;

            AbstractWidget widget = textWidget.AsAbstractWidget;
            ITextWidget previousTextWidget = widget.TryGetSiblingWidget(true) as ITextWidget;
            if (previousTextWidget.EndsWithNewline())
                previousTextWidget = null;
            ITextWidget nextTextWidget = widget.TryGetSiblingWidget(false) as ITextWidget;
            if (textWidget.EndsWithNewline())
                nextTextWidget = null;
            foreach (IEnumerable<ITextWidget> sequence in new[] {                
                new ITextWidget[] { previousTextWidget, textWidget, nextTextWidget }.Where(w => w != null),
                new ITextWidget[] { previousTextWidget, textWidget }.Where(w => w != null),
                new ITextWidget[] { textWidget, nextTextWidget }.Where(w => w != null) })
            {
                if (sequence.CanMergeText(IGNORE_DIFFERENCES_IN_WIDGET_PROPERTIES))
                {
                    // The selection starts at the summed lengths of the widgets before this one:
                    // previous "ab" with this "cd" gives start 2 and length 2.
                    var textSelection = new TextSelection(
                        sequence.TakeWhile(w => w != widget).Sum(w => w.Text.Length),
                        textWidget.Text.Length);

                    return CommandResult.Select(
                        sequence.MergeText().AsAbstractObject,
                        null,
                        textSelection);
                }
            }
            return null;
        }
        #region Get specific attribute

        /// <summary>
        /// Fixed HTML type attributes: buttons report "submit"; any attribute other than "type"
        /// gives an empty string.
        /// </summary>
        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.IButton button, String attribute)
        {
            if (attribute == "type")
                return "submit";
            else
                return String.Empty;
        }

        /// <summary>
        /// Password inputs report type "password" and nothing else.
        /// </summary>
        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.IInputPassword inputPassword, String attribute)
        {
            if (attribute == "type")
                return "password";
            else
                return String.Empty;
        }

        /// <summary>
        /// File inputs report type "file", plain inputs "text", checkboxes "checkbox" and radio
        /// buttons "radio", by the same rule.
        /// </summary>
        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.IInputFilename inputFilename, String attribute)
        {
            if (attribute == "type")
                return "file";
            else
                return String.Empty;
        }

        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.IInput input, String attribute)
        {
            if (attribute == "type")
                return "text";
            else
                return String.Empty;
        }

        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.ICheckBox checkbox, String attribute)
        {
            if (attribute == "type")
                return "checkbox";
            else
                return String.Empty;
        }

        public static string GetHtmlAttributeValue(this Model.Interfaces.WebWidgetInterfaces.IRadioButton checkbox, String attribute)
        {
            if (attribute == "type")
                return "radio";
            else
                return String.Empty;
        }

        #endregion

        #region TplIf

        /// <summary>
        /// Whether a branch is shown in the editor under its owner's DesignMode: Both shows every
        /// branch, True shows only the true branch, and False only the other.
        /// </summary>
        internal static bool IsExpanded(this IIfBranchWidget ifBranch)
        {
            switch (ifBranch.ExpandingOwner.DesignMode)
            {
                case DesignMode.Both:
                    return true;
                case DesignMode.True:
                    return ifBranch.Branch;
                case DesignMode.False:
                    return !ifBranch.Branch;
            }

            throw new InvalidOperationException("Unknown Design Mode: " + ifBranch.ExpandingOwner.DesignMode);     // if you're trying to modify the above switch, make sure it covers any legal value of DesignMode
        }

        /// <summary>
        /// Tooltip text for a design mode, where null stands for resetting to a single branch; an
        /// undefined enum value reaches the throw.
        /// </summary>
        internal static string TooltipForMode(this IIfWidget ifWidget, DesignMode? mode)
        {
            if (mode == null)
                return "display a single branch";       // The result of resetting the mode

            if (mode != null)
                switch (mode.Value)
                {
                    case DesignMode.Both:
                        return "Show both branches";
                    case DesignMode.True:
                        return "Show True branch only";
                    case DesignMode.False:
                        return "Show False branch only";
                }

            throw new InvalidOperationException("Unknown design mode: " + mode); // if you're trying to modify the above switch, make sure it covers any legal value of DesignMode
        }
        #endregion

        /// <summary>
        /// True when the source block's global key has the ChartsESpaceKey owner; a null or
        /// non-AbstractObject source fails the pattern and gives false.
        /// </summary>
        public static bool IsChartsWebBlockInstance(this IWebBlockInstanceWidget webBlockInstance)
        {
            return webBlockInstance.SourceWebBlock is AbstractObject blockObject
                && blockObject.GetGlobalObjectKey().OwnerKey.Equals(Constants.ChartsESpaceKey);
        }

        /// <summary>
        /// The provider decides, except that If branches of both widget families always count as
        /// blocks.
        /// </summary>
        public static bool BehavesAsBlock(this IHtmlElementContext context)
        {
            AbstractWidget widget = context.Widget;
            return context.Provider.BehavesAsBlock(context)
                || (widget is WebWidgets.IfBranch) || (widget is NRWebWidgets.IfBranch);
        }

        public static string GetCssPropertyValue(this IHtmlElementContext context, CssProperty property)
        {
            return context.Provider.GetCssPropertyValue(context, property);
        }

        public static CssPropertyValue GetCssProperty(this IHtmlElementContext context, CssProperty property)
        {
            return context.Provider.GetCssProperty(context, property, false);
        }

        public static CssPropertyDictionaryWithSource GetCssPropertiesIfClassApplied(this IHtmlElementContext context, string cssClass)
        {
            return context.Provider.GetCssPropertiesIfClassApplied(context, cssClass);
        }

        /// <summary>
        /// The cast goes through object so any table type can be requested; it throws if the
        /// grandparent is not T.
        /// </summary>
        public static T GetParentTable<T>(this Model.Interfaces.WebWidgetInterfaces.IAbstractCell cell) where T : Model.Interfaces.WebWidgetInterfaces.IAbstractTable
        {
            return (T)(object)((IWidget)cell).AsAbstractWidget.GetParent().GetParent();
        }

        /// <summary>
        /// Returns the scope entry of the widget's data source only when its owner is a query, a
        /// variable or a user action; propName is set only in that case and is null otherwise.
        /// </summary>
        public static ScopeEntry GetWidgetDataSource(this AbstractWidget widget, out string propName)
        {
            propName = null;

            if (!widget.BehavesAs<IWidgetWithDataSource>())
                return null;

            string paddingPropName;
            AbstractExpression source = widget.GetDataSource(out paddingPropName);
            if (source == null)
                return null;

            ScopeEntry entry = widget.GetScopeEntry(source);
            if (entry == null)
                return null;

            if (entry.OwnerObject is AbstractQuery || entry.OwnerObject is AbstractVariable || entry.OwnerObject is Flows.AbstractUserAction)
            {
                propName = paddingPropName;
                return entry;
            }
            return null;
        }

        public static ScopeEntry GetWidgetDataSource(this AbstractWidget widget)
        {
            string propName = null;
            return widget.GetWidgetDataSource(out propName);
        }

        /// <summary>
        /// Adds display:none only when Visible evaluates to false; true, an unknown value or no
        /// expression adds nothing.
        /// </summary>
        internal static void FillCssPropertiesFromWidgetVisibility(this IWidgetWithVisibility widget, CssPropertyDictionary properties)
        {
            if (widget.Visible != null)
            {
                // Try to evaluate expression
                bool? evaluation = widget.Visible.TryEvaluateBooleanExpression(null);
                if (evaluation != null && !evaluation.Value)
                {
                    properties.Add(CssProperty.Display, "none");
                }
            }
        }

        public static bool GetVisiblePropertyValue(this IWidgetWithVisibility widget)
        {
            // Defaults to true when there is no Visible expression or it cannot be evaluated.
            return widget.Visible?.TryEvaluateBooleanExpression(null) ?? true;
        }

        /// <summary>
        /// An explicit ParentEditRecord wins over searching ancestors for a record composite
        /// widget.
        /// </summary>
        public static AbstractWidget GetFirstParentCompositeWidget(this AbstractWidget widget)
        {
            if (widget is IWidgetWithParentEditRecord widgetWithParent && widgetWithParent.ParentEditRecord!=null)
                return widgetWithParent.ParentEditRecord as AbstractWidget;
            else
                return widget.FindParentWidgetThatBehavesAs<IRecordCompositeWidget>();
        }

        /// <summary>
        /// Returns the first or last child, reading children of custom widgets from their
        /// placeholders in order. When the chosen child is hidden and userVisibleOnly is set, it
        /// walks inward through siblings to the nearest visible one. A null widget or no children
        /// gives null.
        /// </summary>
        public static AbstractWidget GetFirstOrLastChildWidget(this AbstractWidget fromWidget, bool userVisibleOnly, bool firstChild)
        {
            if (fromWidget == null)
                return null;
            
            AbstractWidget childWidget = null;
            IEnumerable<AbstractWidget> childWidgets = null;
            
            if (fromWidget is IWebCustomWidget widgetWithPlaceholders)
            {
                childWidgets = widgetWithPlaceholders.ChildPlaceholders.SelectMany(p => p.ChildWidgets);
            }
            else
            {
                childWidgets = fromWidget.GetChildWidgets();
            }

            if (firstChild)
            {
                childWidget = childWidgets.FirstOrDefault();
            }
            else 
            {
                childWidget = childWidgets.LastOrDefault();

            }

            // For the first child the walk goes forward, previous false; for the last child it
            // goes backward.
            if (userVisibleOnly && childWidget != null && !childWidget.IsUserVisible)
            {                
                //if we got a widget and it's not visible, then move to its sibling, untill reach a visible one or run out of sibllings
                return childWidget.GetSiblingWidget(!firstChild, true);

            }
            else if ((userVisibleOnly && childWidget != null && childWidget.IsUserVisible) || (!userVisibleOnly && childWidget != null))
            {
                return childWidget;
            }
            else
                return null;            
        }

        /// <summary>
        /// Always steps at least once, then keeps stepping past hidden widgets when userVisibleOnly
        /// is set; null in, or running out of siblings, gives null.
        /// </summary>
        public static AbstractWidget GetSiblingWidget(this AbstractWidget widget, bool previous, bool userVisibleOnly)
        {
            if (widget == null)
                return null;

            do
            {
                widget = widget.TryGetSiblingWidget(previous);
            } while (userVisibleOnly && widget != null && !widget.IsUserVisible);

            return widget;

        }

        /// <summary>
        /// Checks the widget itself, then each Container ancestor, and returns the first marked
        /// IsShowRecordContainer.
        /// </summary>
        public static Container GetFirstParentShowRecordContainer(this AbstractWebWidget widget)
        {
            for (Container container = widget.FindParentOrSelf<Container>(); container != null; container = container.FindParent<Container>())
            {
                if (container.IsShowRecordContainer) return container;

            }

            return null;

        }

        public static bool ContainsBlockPlaceholders(this IWidget widget)
        {
            // True when any block placeholder lies anywhere below the widget; null gives false.
            return widget != null && widget.AsAbstractObject.GetAllChildrenOfType<IPlaceholderWidget>().Any();
        }

        /// <summary>
        /// If branches and custom placeholders are structural and never targets of edit commands.
        /// </summary>
        public static bool CanBeEditCommandTarget(this IWidget widget)
        {
            return !(widget is IIfBranchWidget) && !(widget is IWebCustomPlaceholderWidget);
        }

        /// <summary>
        /// Structural widgets are never deletable. Placeholder arguments and custom placeholders
        /// are deletable only when they have children; every other widget follows CanBeUserDeleted.
        /// </summary>
        public static bool CanBeDeleted(this IWidget widget)
        {
            if (widget.CanBeEditCommandTarget())
            {
                // a placeholder argument can be deleted it it has children
                if (widget is IPlaceholderArgumentWidget placeholderArgument)
                    return placeholderArgument.AsAbstractWidget.GetChildWidgets().Any();

                // placeholders only behave as widgets when they are within a custom widget definition
                // children of placeholders can be deleted
                if (widget is WebWidgets.CustomPlaceholderWidget placeholder)
                    return placeholder.AsAbstractWidget().GetChildWidgets().Any();

                return widget.AsAbstractWidget.CanBeUserDeleted;
            }
            else
                return false;
        }
    }
}
