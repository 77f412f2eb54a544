/*
 * Places a referenced web block instance in the widget model and exposes it to the BridaNia
 * signature interfaces. The explicit interface members forward to the class's own members, in some
 * cases converting or filtering along the way: the culture enumeration becomes a CultureInfo,
 * DesignMode is cast, and OfType filters the argument collections. DisplayName resolves a readable
 * name through a fallback chain that still works once the source block is gone. The visitor hooks
 * finish double dispatch by calling the visitor overloads for this concrete type.
 * GetCollectionsThatMayHaveChildrenOfType tells type-driven child searches which collections to
 * inspect: placeholder arguments for most listed types, and arguments plus placeholder arguments
 * for two of them.
 */
using static global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using IAbstractPropertiesOwner = ServiceStudio.Model.Interfaces.IAbstractPropertiesOwner;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceWebBlockInstance : AbstractReferenceWebBlockInstance, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature, WebWidgetInterfaces.IWebBlockInstance
        {
            /// <summary>
            /// A missing TextResources set is reported as an empty sequence rather than null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// The culture enumeration is converted to a CultureInfo before the translation is
            /// stored.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            /// <summary>
            /// The id and behavior are passed on unchanged to CreateOrUpdateTranslationBehavior, so
            /// the signature call and the model call share the same translation identifier.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
            /// <summary>
            /// The explicit cast turns the member's own DesignMode value into the signature
            /// enumeration. If both are enumerations, C# converts them by numeric value, not by
            /// member name.
            /// </summary>
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
            /// <summary>
            /// The value is returned as is and can be null, which is the case DisplayName checks
            /// for.
            /// </summary>
            BridaNia.Model.UI.Web.IWebBlockSignature BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature.SourceBlock => SourceWebBlock;
            /// <summary>
            /// OfType keeps only the arguments that implement the signature interface and silently
            /// drops any that do not.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgumentSignature> BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature.Arguments => this.Arguments.OfType<BridaNia.Model.IArgumentSignature>();
            /// <summary>
            /// This works like Arguments above. Placeholder arguments that do not implement the
            /// placeholder content signature are skipped, and the filter runs again on each
            /// enumeration.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature> BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidgetSignature.PlaceholdersContent => this.PlaceholderArguments.OfType<BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature>();

            /// <summary>
            /// The kind comes from the static Instance of the generic kind type, closed over the
            /// nested Kind type, so the getter reads no per-object state.
            /// </summary>
            public sealed override AbstractReferenceWebBlockInstanceKind AbstractReferenceWebBlockInstanceKind { get { return AbstractReferenceWebBlockInstanceKind<Kind>.Instance; } }
            /// <summary>
            /// For example, an instance with an empty Name, no source block and a recorded previous
            /// source block shows that record's PreviousNameUsedInReference.
            /// </summary>
            public sealed override  string DisplayName
            {
                get
                {
                    // Precedence is: a non-empty Name, then the name the source block uses in
                    // references, then the name recorded from the previous source block, and
                    // finally the base name.
                    if (!StringUtils.IsEmpty(Name))
                    {
                        // Newlines are removed so that a multi-line name shows on a single line.
                        // The inner empty check always passes here, because the outer condition
                        // has already been met.
                        return StringUtils.IsEmpty(Name) ? null : Name.RemoveNewLines();
                    }
                    // Passing this instance lets the source block compute the name for this
                    // particular reference.
                    if (SourceWebBlock != null)
                    {
                        // This branch is reached only when Name is empty.
                        return SourceWebBlock.AsAbstractObject.GetDisplayNameUsedInReference(this);
                    }
                    // Whatever the recorded value holds is returned directly, even null; in that
                    // case the getter does not go on to the base name.
                    if (PreviousSourceWebBlockValue != null)
                    {
                        // When the source block is gone, the name it last used in references is
                        // still shown.
                        return PreviousSourceWebBlockValue.PreviousNameUsedInReference;
                    }
                    // This line is reached only when Name is empty, there is no source block and
                    // no previous source block record exists.
                    return base.DisplayName;
                }
            }

            #region Visitor

            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this dispatch method instead of
            /// stopping inside it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Overload resolution picks the Visit overload for ReferenceWebBlockInstance at
                // compile time, which completes the double dispatch started by the virtual Accept
                // call.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's answer is returned so the caller driving the recursive traversal
                // can act on it for this node.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // This is the counterpart of the OnEnter call above, again routed to the overload
                // for this concrete type.
                visitor.OnExit(this);
            }

            #endregion

            #region ITypeParameterContainer

            /// <summary>
            /// The method is an iterator, so nothing runs, not even the final type check, until the
            /// result is enumerated. Types are compared with exact equality, so a subtype or a
            /// related interface of a listed type matches no branch. For example, Type = IWidget
            /// yields only the placeholder arguments collection, while Type = IReferenceElement
            /// yields the arguments collection and then the placeholder arguments collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each requested type maps to the collections that may hold children of that type.
                // Only IObjectWithDefaultValue and IReferenceElement also include Arguments.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Every branch except two returns only the placeholder arguments collection.
                    yield return PlaceholderArgumentsCollectionMetadata;
                    // yield break stops the search at the first match, so each type is answered by
                    // at most one branch.
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Default values can sit on arguments, so for this type the Arguments
                    // collection is searched first, followed by the placeholder arguments.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    // Reference elements can also be found among the arguments, so this branch
                    // yields both collections in the same order as the IObjectWithDefaultValue
                    // branch.
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // The server-side web block instance widget type, like its non-server form further
                // down, is looked for only under the placeholder arguments.
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // For the abstract base of this class, only the placeholder arguments are
                // searched, not the Arguments collection.
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // This is the last listed type. Any other type goes past the branches to the check
                // below without yielding anything.
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield break;
                }
                // Types not listed yield no collections. They are passed to this check instead.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion ITypeParameterContainer
        }
    }
}
