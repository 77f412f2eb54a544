/*
 * Defines two reference web widgets inside the partial WebWidgets class: an email container and an
 * email link. Each typed container constructor casts its parent to IParent and chains to one
 * overload, which runs OnAfterInit under the write lock; the key-only and undo-reader constructors
 * skip that hook. Both types dispatch visitors through overloads chosen by static type, and both
 * answer which child collections may hold objects of a queried type, falling back to a type check
 * when no branch matches. The link adds a Style string with undo-recorded, notified changes, a
 * cached property list, lookup by name and validation.
 */
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEmailContainer : AbstractReferenceContainer, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer
        {
            /// <summary>
            /// An explicit static constructor, even an empty one, keeps the runtime from marking
            /// the type beforefieldinit, so static field initializers in any part of this partial
            /// class run when the type is first used rather than at an earlier point of the
            /// runtime's choosing.
            /// </summary>
            static ReferenceEmailContainer() { }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(global::ServiceStudio.Model.ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.WebWidgets.ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget>)parent)
            {

            }

            /// <summary>
            /// Creates a new instance of ReferenceEmailContainer
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                {
                    // The write lock is taken before OnAfterInit so the hook runs with the object
                    // locked, the same way other mutations in this file run.
                    EnterWriteLock();
                    // try/finally guarantees ExitWriteLock runs even when OnAfterInit throws, so a
                    // failed construction does not leave the lock held.
                    try
                    {
                        // Runs after base(parent) has finished, so the hook sees the parent
                        // already passed to the base class.
                        OnAfterInit();
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }


            /// <summary>
            /// Private constructor that forwards only a key to the base and does not call
            /// OnAfterInit, unlike the parent-taking constructors.
            /// </summary>
            private ReferenceEmailContainer(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {

            }

            /// <summary>
            /// Internal constructor marked ModelAPIConstructor that takes both a parent and an
            /// explicit key; it runs OnAfterInit under the write lock exactly like the public
            /// parent-only overload.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceEmailContainer(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                {
                    EnterWriteLock();
                    try
                    {
                        OnAfterInit();
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Builds the object from an undo deserializer; no OnAfterInit call is made here, so
            /// any initialization comes from the base constructor and the reader.
            /// </summary>
            public ReferenceEmailContainer(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {

            }
            /// <summary>
            /// The cast below makes the compiler bind the visitor overload for IEmailContainer
            /// instead of one for the concrete class, so visitors handle every email container
            /// through that interface.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.WidgetVisitor visitor)
            {
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer)this);
            }

            /// <summary>
            /// Called when a recursive visitor enters this node; it uses the same interface cast as
            /// Accept, so OnEnter and OnExit select matching overloads and the visitor's returned
            /// result passes straight back to the caller.
            /// </summary>
            protected override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer)this);
            }


            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor; it casts to the same interface so the exit call
            /// pairs with the enter call for this node.
            /// </summary>
            protected override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer)this);
            }


            /// <summary>
            /// Answers which of this container's collections may hold, at any depth, objects of the
            /// requested type. Each branch compares the type for exact equality (a subclass or
            /// implementer of a listed type does not match) and yields one or two collection
            /// metadata entries. For example, Type = IIntermediateObject yields extended properties
            /// and then child widgets, while Type = IWidget yields only child widgets.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // typeof equality is exact, so a type deriving from AbstractWidget skips this
                // branch and is only matched if a later branch names it.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    // yield break ends the sequence here, so a matched type never reaches the
                    // fallback check at the end of the method.
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // For this type two collections are yielded, extended properties first and
                    // child widgets second; callers that take only the first element get extended
                    // properties.
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    // For IReferenceElement the order is child widgets first and extended
                    // properties second, the reverse of the IIntermediateObject branch above.
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Reached only when none of the branches matched; the type is handed to
                // CheckIfTypeIsInTypesForESpaceElementSelector and, once that call returns, the
                // sequence ends with no elements.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same shape as the method above, but it reports collections that may hold the type as
            /// direct children. It differs in two places: IIntermediateObject yields only extended
            /// properties, and IObjectWithDefaultValue has no branch, so that type reaches the
            /// fallback check and yields nothing.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Unlike the deep variant, only extended properties are yielded here; child
                // widgets are not reported for IIntermediateObject as direct children.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // As in the deep variant, IReferenceElement yields both collections, child widgets
                // first.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder))
                {
                    yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Fallback for unmatched types, identical to the deep variant; the sequence is
                // empty after this call returns.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            
            /// <summary>
            /// Lists all of this container's child collections in a fixed order: text resources,
            /// child widgets, extended properties, display. Text resources and display are never
            /// returned by either type query above.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                        get
                        {
                            yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                            yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                            yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                            yield return ServiceStudio.Model.WebWidgets.AbstractReferenceContainer.DisplayCollectionMetadata;
                        }
            }



            #region API Implementation

            

            
            /// <summary>
            /// As scope entry
            /// </summary>
            
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context)
            {
                // Each call creates a new scope entry that wraps the given parent entry, the
                // context object and this container; nothing is cached here.
                return new ReferenceEmailContainerScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache that the base class uses for top-level scope entries, built from
            /// this container.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceEmailContainerScopeCache(this);
            }

            /// <summary>
            /// Returns StylePropertyDescriptor itself instead of building a descriptor per call, so
            /// callers get the descriptor instance that this class resolves by that name.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }


            #endregion API Implementation
        }






        public sealed partial class ReferenceEmailLink : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties
        {
            /// <summary>
            /// Backing field for Style. The setter only assigns it through SetStyle, so a stored
            /// value has already been through its normalization.
            /// </summary>
            private string _style;
            /// <summary>
            /// Lazy cache for the Properties getter; it stays null until that getter is first read
            /// and is then reused.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region API Implementation

            // Translations - TextResources
            // Explicit implementation returning a non-null empty enumerable when there are no resources
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// Explicit IWidgetSignature member that converts the Culture enumeration value with
            /// ToCultureInfo and delegates to this widget's CreateOrUpdateTranslation, passing id
            /// and value unchanged.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Explicit IWidgetSignature member that passes id and behavior straight to
            /// CreateOrUpdateTranslationBehavior.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }



            /// <summary>
            /// Returns the Instance of the kind type specialized on ReferenceEmailLink.Kind, so
            /// every email link reports the object that this static member holds.
            /// </summary>
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
            {
                get { return AbstractReferenceTopLevelWidgetKind<ReferenceEmailLink.Kind>.Instance; }
            }

            /// <summary>
            /// Normalizes the incoming value with FixEmptyStringAndRemoveNewLines before comparing
            /// it to the stored field, so two inputs that normalize to the same string count as no
            /// change. When the values are equal, no lock is taken, no undo record is created and
            /// no update notification fires.
            /// </summary>
            private void SetStyle(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_style != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo operation is created before the assignment, so anything it
                        // reads through the getter at that moment is still the previous value,
                        // which lets an undo restore it.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _styleGetter, _styleSetter, ReferenceEmailLink.StylePropertyDescriptor.PropertyCSharpType);
                        
                        // Assigned only after the undo record exists; swapping these two steps
                        // would record the new value as the old one.
                        _style = value;
                        
                        // Notifies after the field changes, so anything reacting to
                        // StylePropertyMetadata reads the new value through Style.
                        OnPropertyUpdate(StylePropertyMetadata);

                    }
                    finally
                    {
                        // Releases the write lock even if recording, assigning or notifying
                        // throws.
                        ExitWriteLock();
                    }
                }
            }

            
            /// <summary>
            /// Public Style property; reads return the stored field directly, and writes go through
            /// SetStyle with SetReason.PropertyChanged so they are normalized, undoable and
            /// notified.
            /// </summary>
            public string Style
            {
                get
                {
                    return _style;
                }
                set
                {
                    SetStyle(value, SetReason.PropertyChanged);
                }
            }


            #endregion API Implementation

            /// <summary>
            /// Passes this with its static type ReferenceEmailLink, so the Visitor overload for the
            /// concrete class is chosen; the container above instead casts to an interface and uses
            /// WidgetVisitor.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Enter hook for recursive visitors; it passes the concrete type, matching
            /// CallOnExitOfVisitor, and returns the visitor's result unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Exit hook paired with CallOnEnterOfVisitor, using the same overload selection by
            /// concrete type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Returns the base class's properties followed by the Style descriptor. The sequence
            /// is materialized with ToArray on the first read and stored, so later reads return
            /// that same array and do not re-query base.Properties.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                
                get
                {
                    // Only the first read, when the cache is still null, builds the array; every
                    // later read skips straight to the return.
                    if (this.properties == null)
                    {
                        
                        this.properties = 
                            this.properties = 
                                base.Properties
                                .Concat(StylePropertyDescriptor
                            )
                                .ToArray();
                                
                    }
                    
                    return properties;
                }
            }


            /// <summary>
            /// Checks the Style descriptor's name first and otherwise defers to the base lookup.
            /// string == is ordinal and case-sensitive, so a name that differs from the
            /// descriptor's name only in letter case falls through to base.GetPropertyByName.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }



                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the base validation first and then validates Style; messages reach addMessage
            /// in that order, base messages before any Style message.
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Validation is delegated to the descriptor, which receives this widget and the
                // same callback used by the base.
                StylePropertyDescriptor.Validate(this, addMessage);

            }


            

            #region Extended Properties

            /// <summary>
            /// Explicit interface view of the extended properties. Cast is lazy, so each element is
            /// converted to AbstractExtendedProperty only when enumerated, and an element that is
            /// not one throws InvalidCastException at that point.
            /// </summary>
            System.Collections.Generic.IEnumerable<AbstractExtendedProperty> ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties
            {
                get
                {
                    return this.ExtendedProperties.Cast<AbstractExtendedProperty>();
                }
            }



            /// <summary>
            /// Exposes the same metadata object used in the collection queries, so interface
            /// callers and this class refer to the identical extended-properties collection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;


            #endregion
            /// <summary>
            /// Always returns an empty sequence: no predefined values are offered for basic
            /// extended properties of an email link.
            /// </summary>
            public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return Enumerable.Empty<string>();
            }

            /// <summary>
            /// Same exact-type branching as the container's deep query, but the metadata names are
            /// unqualified and resolve through this class's hierarchy. IIntermediateObject yields
            /// extended properties then child widgets; IReferenceElement yields them in the
            /// opposite order; every other listed type yields only child widgets.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Two entries for this type, extended properties first; a caller reading only the
                // first element gets extended properties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Child widgets first and extended properties second, reversing the order of the
                // IIntermediateObject branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    
                    yield break;
                }

                // Reached only for types without a branch; after
                // CheckIfTypeIsInTypesForESpaceElementSelector returns, the enumeration ends with
                // no collections.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }


    }
}
