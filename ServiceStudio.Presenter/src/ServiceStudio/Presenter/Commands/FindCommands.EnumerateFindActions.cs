/*
 * Builds lazy sequences of search steps for a find feature, each step reporting matches through a
 * callback. One sequence yields a step per HTML element widget and, while the caller keeps
 * enumerating, reports matches in each theme's style sheet CSS directly. Another walks an object
 * tree depth-first, yielding one property-search step per visited object, or a single step when
 * one property is targeted.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using Theme = ServiceStudio.Model.NewRuntime.AbstractTheme;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        private const RuntimeKind NewRuntimeKinds = (RuntimeKind)58;

        private static IEnumerable<System.Action> EnumerateStyleUsageActions(Action<FindResult> onFound, ESpace space, Regex textPattern, Regex selectionPattern)
        {
            foreach ( IHtmlElementWidget element in space.GetAllChildrenOfType<IHtmlElementWidget>( ESpace.WebFlowsCollectionMetadata, ESpace.NRWebFlowsCollectionMetadata ) )
            {
                yield return () => FindInHtmlWidgetProperties(element, textPattern, onFound);
            }

            // HasFlag is true only when every bit of the space's runtime kind is also set in
            // NewRuntimeKinds, so that choice picks which theme type is gathered.
            var themes = NewRuntimeKinds.HasFlag(space.RuntimeKind)
                ? space.GetAllChildrenOfType<Theme>().Cast<ITheme>()
                : space.GetAllChildrenOfType<AbstractTheme>().Cast<ITheme>();

            foreach ( var theme in themes )
            {
                AbstractStyleSheet styleSheet = ((IObjectWithWebStyleSheet)theme).StyleSheet;
                List<PropertyDescriptor> cssPropertyDescriptors;
                // When the generated effective value is in use, the user CSS and the generated CSS
                // are searched as two separate texts.
                if (!styleSheet.IsGeneratedEffectiveValueInUse())
                {
                    cssPropertyDescriptors = new List<PropertyDescriptor> { styleSheet.CssPropertyDescriptor };
                }
                else
                {
                    cssPropertyDescriptors = new List<PropertyDescriptor> { styleSheet.UserCssPropertyDescriptor, styleSheet.GeneratedCssPropertyDescriptor };
                }

                foreach ( PropertyDescriptor cssPropertyDescriptor in cssPropertyDescriptors )
                {
                    // Restarts at zero for each descriptor, so a result's index counts matches
                    // within that one CSS text.
                    var index = 0;
                    foreach (var textSelection in EnumerateTextSelections(styleSheet, cssPropertyDescriptor, selectionPattern))
                    {
                        onFound( CreateFindResult(
                                    null,
                                    styleSheet,
                                    cssPropertyDescriptor,
                                    textSelection,
                                    selectionPattern,
                                    null,
                                    index,
                                    null,
                                    (obj, position, regex, root) => GetLocatedTextSelectionAt(cssPropertyDescriptor, obj, position, regex, root),
                                    false));
                        index++;
                    }
                }
            }
        }

        private static IEnumerable<System.Action> EnumerateFindActions(AbstractObject node,
            PropertyDescriptor propertyDescriptor,
            Action<FindResult> addAction,
            Regex regex)
        {
            // A given descriptor limits the search to that property of the node alone, with no
            // descent into children.
            if (propertyDescriptor != null)
            {
                yield return () => ReportSelectionMatches(node, propertyDescriptor, addAction, regex);
                yield break;
            }

            // An explicit stack gives a depth-first pre-order walk without recursion, starting at
            // node.
            Stack<AbstractObject> stack = new Stack<AbstractObject>();
            stack.Push(node);

            while (!stack.IsEmpty())
            {
                AbstractObject current = stack.Pop();

                yield return () => SearchProperties(current, addAction, regex);

                // Children are pushed after the current step is yielded, in descending
                // IdentityObject order, so the child with the smallest key is popped and searched
                // first.
                current.DirectChildren.Where(IsFindableObject).OrderByDescending(IdentityObject).Apply(child => stack.Push(child));
            }
        }
    }
}
