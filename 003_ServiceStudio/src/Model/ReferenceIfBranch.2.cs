using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using JetBrains.Annotations;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

using BridaNia.Model.UI.Web.Widgets;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceIfBranch
        {
        /// <summary>
        /// Lists the child collections a branch offers when the element selector searches for
        /// elements of type Type. The type is matched exactly with ==, not by assignability, so a
        /// subtype or interface that is not listed here falls through to the final check instead of
        /// yielding anything.
        /// </summary>
        internal static IEnumerable<CollectionMetadata> GetChildWidgetsForESpaceElementSelector<Type>()
        {
            // Every listed type yields the same single collection, ChildWidgetsCollectionMetadata.
            // Adding a type therefore needs only a new branch here. The order of the branches does
            // not change the result, because each test is an exact match.
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ICustomObject))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IHtmlElementWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIfWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInlineExpressionWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAbstractTable))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferenceImage))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ReferencePlaceholder))
            {
                yield return ChildWidgetsCollectionMetadata;
            }
            else
            {
                // Types not listed yield an empty sequence. This call runs only when the sequence
                // is enumerated, because the method is an iterator and nothing in its body runs
                // before the first MoveNext. A caller that never enumerates the result never
                // reaches this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        }
    }
}
