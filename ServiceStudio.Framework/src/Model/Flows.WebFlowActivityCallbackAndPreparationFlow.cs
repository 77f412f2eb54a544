using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using Var = ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {

        #region WebFlow

        public sealed partial class WebFlow : AbstractServerScreenFlow
        {
            private BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates _httpSecurity;
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            #region Serialization

            /// <summary>
            /// Exposed serialization method so that attributes are added to the XML "flow node".<para/>
            /// Object file version control inherited from AbstractScreenFlow
            /// </summary>
            /// <param name="writer"></param>
            /// <requires>
            /// writer != null
            /// </requires>
            public override void Serialize(IBinarySerializer writer)
            {
                // The order of these writes defines the binary layout and must stay in step with
                // the matching binary reader. Each value is written only when the writer asks for
                // that property.
                base.Serialize(writer);

                if (writer.ShouldSerialize(ThemePropertyMetadata))
                    writer.Write(_theme);

                if (writer.ShouldSerialize(PreviousThemeValuePropertyMetadata))
                    writer.Write(_previousThemeValue);

                if (writer.ShouldSerialize(HTTPSecurityPropertyMetadata))
                {
                    writer.Write(_httpSecurity);
                }

                if (writer.ShouldSerialize(IntegratedAuthenticationPropertyMetadata))
                {
                    writer.Write(_integratedAuthentication);
                }

                if (writer.ShouldSerialize(InternalAccessPropertyMetadata))
                {
                    writer.Write(_internalAccess);
                }

                // The exception handlers are written last, after all scalar properties.
                if (writer.ShouldSerialize(FlowExceptionHandlerCollectionMetadata))
                    writer.Write(FlowExceptionHandler);

            }

            /// <summary>
            /// Exposed deserialization method for loading the attributes from a "flow" XML element<para/>
            /// After loading this object, everything for the screen is loaded except the nodes.<para/>
            /// Object file version control inherited from AbstractScreenFlow
            /// </summary>
            /// <param name="loader"></param>
            /// <requires>
            /// loader != null
            /// </requires>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Only attributes are read here. The exception handler children are loaded later
                // in InnerLoadChildren.
                base.LoadPropertyAttributes(loader);

                // The theme is resolved as a reference. When it cannot be found, the previous
                // value read on the next line keeps the name for later rebinding.
                _theme = loader.LoadReference<AbstractTheme>(this, ThemePropertyMetadata);
                _previousThemeValue = loader.GetPreviousValue(PreviousThemeValuePropertyMetadata);
                _httpSecurity = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.HTTPSecurityWithCertificates>(HTTPSecurityPropertyMetadata);
                _integratedAuthentication = loader.GetBoolean(IntegratedAuthenticationPropertyMetadata);
                _internalAccess = loader.GetBoolean(InternalAccessPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, ThemePropertyMetadata))
                {
                    // A null theme is passed as a typed null so that SaveReference still runs and
                    // can record the empty reference.
                    saver.SaveReference(this, ThemePropertyMetadata, PreviousThemeValuePropertyMetadata, _theme);
                }

                // The previous theme value is written as its own attribute only while no theme is
                // bound. When a theme is set, SaveReference above already receives the
                // PreviousThemeValue metadata, so writing it here as well would store the
                // reference twice.
                if (saver.ShouldSave(this, PreviousThemeValuePropertyMetadata) && _previousThemeValue != null && _theme == null)
                {
                    saver.AddAttribute(PreviousThemeValuePropertyMetadata, _previousThemeValue);
                }

                if (saver.ShouldSave(this, HTTPSecurityPropertyMetadata))
                {
                    saver.AddAttribute(HTTPSecurityPropertyMetadata, _httpSecurity);
                }

                if (saver.ShouldSave(this, IntegratedAuthenticationPropertyMetadata))
                {
                    saver.AddAttribute(IntegratedAuthenticationPropertyMetadata, _integratedAuthentication);
                }

                if (saver.ShouldSave(this, InternalAccessPropertyMetadata))
                {
                    saver.AddAttribute(InternalAccessPropertyMetadata, _internalAccess);
                }
            }

            /// <summary>
            /// Exposed deserialization method for loading the specific children of this class from a "flow" XML element.<para/>
            /// After loading this object, the object will be fully loaded.<para/>
            /// The loader must have an internal pointer pointing at the "Node" tag that represents this object and must end the parsing with the internal pointer pointing to the end of the "Node" tag.<para/>
            /// Object file version control inherited from AbstractScreenFlow
            /// </summary>
            /// <param name="loader"></param>
            /// <requires>
            /// loader != null
            /// </requires>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(FlowExceptionHandlerCollectionMetadata))
                {
                    // Exception handlers are loaded into the collection at
                    // FlowExceptionHandlerCollectionIndex, which is the same collection
                    // SaveChildren writes.
                    loader.LoadChildren(this, (CollectionIndex)FlowExceptionHandlerCollectionIndex);
                }
            }

            /// <summary>
            /// Exposed serialization method so that the specific children of this class can be saved within a "flow" tag<para/>
            /// Object file version control inherited from AbstractScreenFlow
            /// </summary>
            /// <param name="saver"></param>
            /// <requires>
            /// saver != null
            /// </requires>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, FlowExceptionHandlerCollectionMetadata))
                {
                    saver.SaveChild(this, FlowExceptionHandlerCollectionMetadata, FlowExceptionHandler);
                }
            }

            #endregion

            #region References / Referers

            /// <summary>
            /// Called when a referenced object is to be replaced by another<para/>
            /// </summary>
            /// <param name="previousObject"></param>
            /// <param name="newObject"></param>
            /// <requires>
            /// previousObject != null
            /// </requires>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (_theme != null &&
                    ReferenceEquals(previousObject, _theme))
                {
                    var theme = newObject as AbstractTheme;
                    // A replacement that is not an AbstractTheme becomes null, which leaves the
                    // flow without a theme. Going through SetTheme with ReferenceReplaced lets the
                    // setter apply its usual notifications.
                    this.SetTheme(theme, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Called when an object that references other objects is to be removed<para/>
            /// </summary>
            /// <param name="previousObject"></param>
            /// <requires>
            /// previousObject != null
            /// </requires>
            /// <ensures>
            /// Theme == null
            /// </ensures>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // When the referenced theme is removed, the field is cleared directly and no
                // pending name is kept.
                if (_theme != null && ReferenceEquals(previousObject, _theme))
                    _theme = null;
            }

            /// <summary>
            /// Returns an object's referenced list<para/>
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject refObj in base.ReferedObjects)
                        yield return refObj;

                    if (_theme != null)
                        yield return _theme;
                }
            }

            /// <summary>
            /// Rebinds any unverified reference names of the current object (if any) to the correct referenced object.<para/>
            /// For each unverified reference to a given object, checks if the previous name used for the object is equal to the name from its previous value, and if there was no change.<para/>
            /// If so, uses the previous name of the object that is used to refer it, to search for its corresponding model object:
            /// sets it as referenced and rebinds its owner object property to it. In case the owner object does not accept the referenced object, no changes take place.
            /// </summary>
            /// <param name="renamedObj">The renamed object.</param>
            /// <returns>If there were unbound references, return true if all of them were bound, otherwise false.
            /// If this object has no unbound references, returns true because that means it's valid.</returns>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                // The flag starts as true, so a flow with no pending theme reference counts as
                // fully bound. Only a pending reference that fails every check turns it to false.
                bool allReferencesRebinded = true;
                IReferedByName referenceToReplace;

                //If there are unverified references to the current object.
                string referenceUsedToRefererObj = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjProperPreviousName = renamedObj.AsAbstractObject.Name;

                //Unverified reference to Theme (if any)
                if (PreviousThemeValue != null && PreviousThemeValue.PreviousName.EqualsIgnoreCase(renamedObjProperPreviousName))
                {
                    //Get the referenced object by the other object's old name.
                    referenceToReplace = renamedObj as AbstractTheme;

                    //Requalify the reference details to the object that was created.
                    if (referenceToReplace != null && referenceUsedToRefererObj.EqualsIgnoreCase(PreviousThemeValue.PreviousNameUsedInReference) && ThemePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ThemePropertyDescriptor, renamedObj))
                    {
                        // Setting Theme and clearing PreviousThemeValue together keeps the rule
                        // that a flow holds either a bound theme or a pending name, never both
                        // after a successful rebind.
                        Theme = (AbstractTheme)referenceToReplace;
                        PreviousThemeValue = null;
                    }
                    else allReferencesRebinded = false; //Otherwise it failed, since no matching theme was found (or some other restriction wasn't obeyed).
                }

                return allReferencesRebinded;
            }

            /// <summary>
            /// Returns the names of the references that could not be bound to a model object.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // At most one name is yielded: the theme name that is still waiting to be
                    // bound.
                    if (PreviousThemeValue != null)
                        yield return PreviousThemeValue.PreviousName;
                }
            }

            /// <summary>
            /// Returns true if the object must not be displayed anywhere in the tree, so it only shows when directly referenced by another model object displayed in the tree.
            /// </summary>
            public bool HiddenWhenIndirectlyReferenced
            {
                // This is always true for a web flow.
                get { return true; }
            }

            #endregion

            #region Properties

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // The base events fire first. After that, an update event is raised only for each
                // property the merge actually set.
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(ThemePropertyMetadata))
                    OnPropertyUpdate(ThemePropertyMetadata);

                if (wasSet(PreviousThemeValuePropertyMetadata))
                    OnPropertyUpdate(PreviousThemeValuePropertyMetadata);

                if (wasSet(HTTPSecurityPropertyMetadata))
                    OnPropertyUpdate(HTTPSecurityPropertyMetadata);

                if (wasSet(IntegratedAuthenticationPropertyMetadata))
                    OnPropertyUpdate(IntegratedAuthenticationPropertyMetadata);

                if (wasSet(InternalAccessPropertyMetadata))
                    OnPropertyUpdate(InternalAccessPropertyMetadata);
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var o = (WebFlow)Match.ForeignObject;

                // PreviousThemeValue is merged before Theme on purpose. The Theme branch below may
                // replace it with a new PreviousValue when the foreign theme has no live local
                // match, and doing these in the other order would let the foreign value overwrite
                // that.
                if (Match.SkipProperty(PreviousThemeValuePropertyMetadata))
                    skippedProperties.Add(PreviousThemeValuePropertyMetadata);
                else
                    SetPreviousThemeValue(o.PreviousThemeValue, SetReason.Merge);

                if (Match.SkipProperty(ThemePropertyMetadata))
                    skippedProperties.Add(ThemePropertyMetadata);
                else
                {
                    AbstractTheme r = o.Theme;
                    // The foreign theme is mapped to its local counterpart. A missing counterpart,
                    // or a zombie one, is treated as having no theme.
                    var theme = r == null ? null : (AbstractTheme)MatchTree.ForeignToLocal(r);
                    if (theme != null && theme.IsZombie) theme = null;
                    // When the foreign flow had a theme that cannot be resolved locally, its name
                    // is kept as a pending reference, so a later rebind or refresh can restore it
                    // instead of losing it silently.
                    if (theme == null && r != null)
                        PreviousThemeValue = new PreviousValue(this, r);
                    SetTheme(theme, SetReason.Merge);
                }

                if (Match.SkipProperty(HTTPSecurityPropertyMetadata))
                    skippedProperties.Add(HTTPSecurityPropertyMetadata);
                else SetHTTPSecurity(o.HTTPSecurity, SetReason.Merge);

                if (Match.SkipProperty(IntegratedAuthenticationPropertyMetadata))
                    skippedProperties.Add(IntegratedAuthenticationPropertyMetadata);
                else SetIntegratedAuthentication(o.IntegratedAuthentication, SetReason.Merge);

                if (Match.SkipProperty(InternalAccessPropertyMetadata))
                    skippedProperties.Add(InternalAccessPropertyMetadata);
                else SetInternalAccess(o.InternalAccess, SetReason.Merge);
            }

            #endregion


            #region Scope

            /// <summary>
            /// Wraps the specified object.<para/>
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="context">The context.</param>
            /// <returns></returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebFlowScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebFlowScopeCache(this);
            }

            /// <summary>
            /// Refreshes one the state of the object after loading it from file, merge or import.<para/>
            /// The object state must be already loaded or merged, except child objects of any type and references to other current objects.
            /// </summary>
            /// <param name="reason"></param>
            /// <param name="wasSet">Returns true if the given property was set by merge.</param>
            /// <param name="additionalDataGetter"></param>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // This runs only after an import or a merge, when the theme may still point at an
                // object that is no longer valid here, or may be pending by name.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Zombie flows are skipped, so removed objects never register named
                    // references.
                    if (PreviousThemeValue != null && !IsZombie)
                    {
                        if (Theme != null)
                        {
                            // A valid bound theme makes the pending name redundant, so the name is
                            // dropped.
                            if (ThemePropertyDescriptor.IsValid(this, Theme))
                            {
                                PreviousThemeValue = null;
                            }
                            else
                            {
                                // An invalid bound theme is looked up again from the pending name.
                                // If nothing is found, the flow is registered with the eSpace, so
                                // a theme created or renamed later can rebind through Rebind.
                                Theme = ThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousThemeValue);
                                if (Theme == null)
                                    OwnerESpace.RegisterNamedReference(this, PreviousThemeValue);
                                else
                                    PreviousThemeValue = null;
                            }
                        }
                        else
                        {
                            // This is the same lookup as above, for a flow that arrived with no
                            // theme but with a pending name.
                            Theme = ThemePropertyDescriptor.GetValueByPreviousValue(this, PreviousThemeValue);
                            if (Theme == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousThemeValue);
                            else
                                PreviousThemeValue = null;
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // This runs after the pending-name resolution above, so the coercion sees the
                    // final theme. It also runs for imports and merges where no name was pending.
                    ThemePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #endregion

            #region Properties

            /// <summary>
            /// Returns the specific properties of this instance.<para/>
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // This is built once and then reused. When reached through PropertyCollection,
                    // it runs under that lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                    {
                        ThemePropertyDescriptor,
                        HTTPSecurityPropertyDescriptor,
                        IntegratedAuthenticationPropertyDescriptor,
                        InternalAccessPropertyDescriptor,
                        AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor((CollectionIndex)FlowExceptionHandlerCollectionIndex, nameof(FlowExceptionHandler))
                    };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Returns the properties of this instance.<para/>
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lazy build of the cached lists is serialized on the type lock, so
                    // concurrent first reads cannot build or publish a half-filled list.
                    lock (typeof(WebFlow))
                    {
                        // Lazy initialization of inherited properties so application startup and XSI loading time is faster
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor> { AbstractScreenFlow.NamePropertyDescriptor, AbstractScreenFlow.DescriptionPropertyDescriptor };

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // A change to integrated authentication affects how every WebEntry in the eSpace
                // is compiled and debugged, so their compilation and debugger hashes are
                // invalidated.
                if (metadata == IntegratedAuthenticationPropertyMetadata)
                    this.OwnerESpace.GetAllChildrenOfType<Nodes.WebEntry>()
                        .Apply(o =>
                        {
                            o.InvalidateHashes(HashType.Compilation | HashType.Debugger);
                        });

                // Every WebScreen in the eSpace also drops its cached self-verification result,
                // because its validity may depend on the same setting.
                if (metadata == IntegratedAuthenticationPropertyMetadata)
                    this.OwnerESpace.GetAllChildrenOfType<Nodes.WebScreen>().Apply(o => o.InvalidateSelfVerifyCache());
            }
        }
        #endregion

        #region AbstractActivityCallback
        public abstract partial class AbstractActivityCallback : AbstractActivityAction, ICallback
        {
            #region Copy of SourceCallback

            string ICallback.CreatedBy
            {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            string ICallback.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime ICallback.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string ICallback.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime ICallback.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            IEnumerable<string> ICallback.TextResourcesIds
            {
                get { return GetTextResourcesIds(); }
            }

            ISequence<ILocalVariable> ICallback.LocalVariables
            {
                // A new sequence wrapper is created on every access. It reads LocalVariables
                // through the delegate, so it reflects the current collection.
                get { return new SequenceOfModelObjects<ILocalVariable, Var.LocalVariable>(() => LocalVariables, c => c); }
            }

            ISequence<IMetadata> ICallback.Metadata
            {
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            IEnumerable<IActionNode> ICallback.Nodes
            {
                get { return Nodes.OfType<IActionNode>(); }
            }

            IEnumerable<ITextResource> ICallback.TextResources
            {
                // A callback with no text resources returns an empty sequence instead of null.
                get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            ILocalVariable ICallback.CreateLocalVariable(string name, IKey key)
            {
                // The interface key is converted to a model ObjectKey before the variable is
                // created.
                return new Var.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
            }

            T ICallback.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T ICallback.CreateNode<T>(string name, IKey key)
            {
                // The node is placed at the default position right after it is created.
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
            }

            void ICallback.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The API culture is converted to a CultureInfo before the translation is stored.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void ICallback.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            protected void CreateStandardNodesWithException()
            {
                // The default callback layout is Start, then an If, then End on one vertical line,
                // with a RaiseError to the right of the If. The coordinates place the nodes on
                // screen.
                var start = new Nodes.Start((AbstractFlow)this);
                start.X = 3196;
                start.Y = 800;

                var ifNode = new Nodes.If((AbstractFlow)this);
                ifNode.X = 3196;
                ifNode.Y = 3460;
                start.LinkTo(ifNode);

                var end = new Nodes.End((AbstractFlow)this);
                end.X = 3196;
                end.Y = 5120;
                ifNode.LinkTo(end);

                var raiseError = new Nodes.RaiseError((AbstractFlow)this);
                // The exception is looked up by a fixed key among the eSpace system exceptions and
                // cast to a raisable exception.
                raiseError.Exception = (IUserRaisableException)OwnerESpace.SystemExceptions[FixedKeys.AbortActivityChangeException];
                // The message is an expression, so the text is wrapped in quotes to form a string
                // literal. For a DisplayName of Close, the expression is "Abort Close" including
                // the quotes.
                raiseError.SetMessage("\"Abort " + DisplayName + "\"");
                raiseError.X = 5856;
                raiseError.Y = 3460;
                // The If gets two links, one to End and one to RaiseError. Which branch each link
                // stands for is decided by the link order inside LinkTo.
                ifNode.LinkTo(raiseError);
            }

            public abstract AbstractActivityCallbackKind AbstractActivityCallbackKind { get; }

            public sealed override AbstractActivityActionKind AbstractActivityActionKind => AbstractActivityCallbackKind;

            public IParent<AbstractActivityCallback> Parent => (IParent<AbstractActivityCallback>)GetParent();

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action is dispatched with the typed parent, so parent-dependent logic sees
                // this callback as an AbstractActivityCallback.
                action.Execute<AbstractActivityCallback>(Parent, this);
            }

            static AbstractActivityCallback()
            {
            }

            /// <summary>
            /// The three typed constructors accept only the activity kinds that can own a callback,
            /// and each forwards to the IParent constructor.
            /// </summary>
            protected AbstractActivityCallback(ProcessNodes.HumanActivity parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            protected AbstractActivityCallback(ProcessNodes.WaitActivity parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            protected AbstractActivityCallback(ProcessNodes.ConditionalStart parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            protected AbstractActivityCallback(IParent<AbstractActivityCallback> parent)
                : base(parent.AsAbstractObject)
            {
                // The empty locked block exists so that derived constructors run their writes
                // after the base object took and released the write lock. The finally block makes
                // sure the lock is released even if construction throws.
                EnterWriteLock();
                try
                {
                    // Remark: Always keep inside a lock in case overriden constructors must write inside them.
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This constructor is used when the key must be fixed at creation, for example when
            /// undo or redo recreates the object. It takes no lock.
            /// </summary>
            protected AbstractActivityCallback(ObjectKey key)
                : base(key)
            {
                // Remark: This constructor should be called when you need to be able to specifically set the key while creating the object (mainly in an undo/redo situation)
                // Remark: Always keep inside a lock in case overriden constructors must write inside them.
            }

            /// <summary>
            /// This constructor takes both a parent and an explicit key, for recreation with a
            /// known key.
            /// </summary>
            protected internal AbstractActivityCallback(IParent<AbstractActivityCallback> parent, ObjectKey key)
                : base(parent.AsAbstractObject, key)
            {
                // Remark: This constructor should be called when you need to be able to specifically set the key while creating the object (mainly in an undo/redo situation)

                EnterWriteLock();
                try
                {
                    // Remark: Always keep inside a lock in case overriden constructors must write inside them.
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This constructor rebuilds the object from undo data.
            /// </summary>
            protected AbstractActivityCallback(IUndoDeserializer reader)
                : base(reader)
            {
            }
        }
        #endregion


        public abstract partial class AbstractPreparationFlow : AbstractContentNodeActionFlow, IPreparation
        {
            #region Copy of WebPreparation

            string IPreparation.CreatedBy
            {
                get { return this.CreatedBy; }
                set { this.CreatedBy = value; }
            }

            string IPreparation.LastMergedBy
            {
                get { return this.LastMergedBy; }
                set { this.LastMergedBy = value; }
            }

            DateTime IPreparation.LastMergedDate
            {
                get { return this.LastMergedDate; }
                set { this.LastMergedDate = value; }
            }

            string IPreparation.LastModifiedBy
            {
                get { return this.LastModifiedBy; }
                set { this.LastModifiedBy = value; }
            }

            DateTime IPreparation.LastModifiedDate
            {
                get { return this.LastModifiedDate; }
                set { this.LastModifiedDate = value; }
            }

            IEnumerable<string> IPreparation.TextResourcesIds
            {
                get { return this.GetTextResourcesIds(); }
            }

            bool IPreparation.UserReadOnlySessionsInScreens
            {
                get
                {
                    return this.UserReadOnlySessionsInScreens;
                }

                set
                {
                    this.UserReadOnlySessionsInScreens = value;
                }
            }

            ISequence<IMetadata> IPreparation.Metadata
            {
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }

            IEnumerable<IActionNode> IPreparation.Nodes
            {
                get { return this.Nodes.OfType<IActionNode>(); }
            }

            IEnumerable<ITextResource> IPreparation.TextResources
            {
                // A preparation with no text resources returns an empty sequence instead of null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            T IPreparation.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T IPreparation.CreateNode<T>(string name, IKey key)
            {
                // The node is placed at the default position right after it is created.
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
            }

            void IPreparation.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IPreparation.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region IPreparationFlow

            private void InvalidateNodesVisibleFromOutsideCache()
            {
                // An undoable operation is recorded first. Undoing it invalidates the same cache
                // again. The cached list is then cleared, so the next read rebuilds it.
                Operations.CreateInvalidateCache(
                                                 this, Operations.CacheType.NodesVisibleFromOutside, preparationFlow =>
                                                 {
                                                     preparationFlow.InvalidateNodesVisibleFromOutsideCache();
                                                 });
                nodesVisibleFromOutside = null;
            }

            #endregion
        }


    }
}
