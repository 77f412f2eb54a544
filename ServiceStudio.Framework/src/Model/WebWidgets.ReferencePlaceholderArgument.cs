// Left out of the build (see ServiceStudio.Framework's csproj): a member of another generator design cut from the built
// WebWidgets.ReferencePlaceholderArgumentKindAndScope.cs. ReferencePlaceholderArgument.AvailableScopeMetadata<Type>() is called by nothing and
// yields an ExtendedPropertiesCollectionMetadata that this widget does not have (the placeholder's copy of
// the method, in the same file, is the one with extended properties).
using ServiceStudio.ServerCommunications;
using ServiceStudio.Model.PropertyDescriptors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ServiceStudio.Undo;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument
        {
            #region Metadata Collections
            /// <summary>
            /// As above, types are matched by exact identity. Unlike the placeholder version, these
            /// branches have no yield break, so enumeration carries on after a match. Because a
            /// type equals at most one listed type, at most one collection is yielded. For
            /// IReferenceElement this yields child widgets only.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> AvailableScopeMetadata<Type>()
            {
                if (typeof(Type) == typeof(ICustomObject)) yield return ChildWidgetsCollectionMetadata;


                if (typeof(Type) == typeof(IHtmlElementWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IIfWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IInlineExpressionWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IIntermediateObject)) yield return ExtendedPropertiesCollectionMetadata;
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IObjectWithWritableName)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IPlaceholderWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IReferedByName)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IReferenceElement)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IServerPlaceholderWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IUserVisibleReferenceElement)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWatchable)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(IWidget)) yield return ChildWidgetsCollectionMetadata;

                if (typeof(Type) == typeof(WebWidgetInterfaces.IAbstractTable)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ReferenceImage)) yield return ChildWidgetsCollectionMetadata;
                if (typeof(Type) == typeof(ReferencePlaceholder)) yield return ChildWidgetsCollectionMetadata;

                // The check always runs once enumeration reaches the end, whether or not a branch
                // matched.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            // moved from ReferencePlaceholderArgument.CollectionsAndReferenceRadioButtonKind.cs: reads GetAllChildrenHierarchy, which is declared nowhere; nothing calls it
            // Child objects are yielded before the placeholder, so a consumer that stops early
            // sees the hierarchy first. Being an iterator, the hierarchy and the placeholder field
            // are read lazily on enumeration, not when this method is called.
            private IEnumerable<AbstractObject> GetReferencedObjects()
            {
                foreach (AbstractObject childrenObject in GetAllChildrenHierarchy())
                {
                    yield return childrenObject;
                }
                
                // With no placeholder set, only the children are yielded; an argument with no
                // children and no placeholder gives an empty sequence.
                if (_placeholder is not null)
                {
                    yield return _placeholder.AsAbstractObject;
                }
            }
        }
    }
}
