/*
 * Defines the If widget and its IfBranch children in the web widget model. An If holds a condition
 * expression, a name, an animate flag and a design mode, and owns a branch collection whose first
 * item is read as the true branch and second as the false branch. New If objects get two branches
 * from OnAfterInit, while undo-deserialized or key-only objects get theirs from the reader or
 * start empty, and an imported If with one branch is padded to two in RefreshState. State moves
 * through paired persistence paths: binary Serialize with the undo-reader constructor, XML
 * attributes with LoadPropertyAttributes and SavePropertyAttributes, and the condition and
 * branches as child elements with InnerLoadChildren and SaveChildren. Merge, refresh and
 * persistence overrides call the base before handling the If-specific properties, and branches
 * cannot be added, dropped into or created through the plugin API.
 */
#pragma warning disable 1591 // Disable warning for missing documentation

using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;

using BridaNia.Communication.Rest;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using BridaNia.Model.Plugins;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.DragDrop;
using ServiceStudio.CrashAPI;

using Enumerations = BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
#region If

        public sealed partial class If : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf, IObjectWithWritableName, IWidgetThatCanHandleDrop, ServiceStudio.PluginAPI.Model.UI.IIf, IObjectWithWidgets
        {
            /// <summary>
            /// Type-wide caches shared by every If instance: specificProperties is filled lazily by
            /// SpecificPropertyCollection, and propertyCollection is built from inheritedProperties
            /// plus the specific list under the type lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Lets an If be created directly inside an IfBranch; the cast to IParent makes this
            /// call go to the general constructor below instead of back to this overload.
            /// </summary>
            public If(IfBranch parent, string name)
                : this((IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// Builds a new If: the branch collection is set empty, then under the write lock the
            /// name is set, defaults are initialized and OnAfterInit creates the default branches.
            /// </summary>
            public If(IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
            {
                // Set before the locked block so Branches is an empty sequence, not null, when
                // OnAfterInit creates the two branches.
                _branches = Collections.EmptySequence<IfBranch>();

                // The finally block releases the lock even when SetName, default initialization or
                // branch creation throws.
                EnterWriteLock();
                try
                {
                    SetName(name);
                    // Force initialization of CLR level property default values
                    InitializeDefaultValues();
                    // Creates the two default branches; without this call TrueBranch and
                    // FalseBranch would index into an empty collection.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: it leaves the name unset and does not call OnAfterInit, so no
            /// branches are created here.
            /// </summary>
            private If(ObjectKey key) : base(key)
            {
                _branches = Collections.EmptySequence<IfBranch>();
            }

            /// <summary>
            /// Model API constructor with an explicit key; it follows the same locked sequence as
            /// the public constructor, so the new If also starts with two branches.
            /// </summary>
            [ModelAPIConstructor]
            internal If(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key)
            {
                _branches = Collections.EmptySequence<IfBranch>();

                EnterWriteLock();
                try
                {
                    SetName(name);

                    // Force initialization of CLR level property default values
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds an If from undo data; fields are read in the same order Serialize writes
            /// them after the base data, so a change to one method has to be matched in the other.
            /// </summary>
            public If(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                _branches = Collections.EmptySequence<IfBranch>();

                reader.Read(out _name);
                reader.Read(out _condition);

                reader.Read(out _animate);

                reader.Read(out _designMode);

                reader.Read(out _branches);
                // A null branch sequence from the reader is replaced by an empty one, so Branches
                // is not null after this constructor.
                if (_branches == null)
                {
                    _branches = Collections.EmptySequence<IfBranch>();
                }
            }

            /// <summary>
            /// Writes the base data, then name, condition, animate, design mode and branches, each
            /// only when the writer asks for that property; the undo constructor reads them back in
            /// this order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }

                if (writer.ShouldSerialize(ConditionPropertyMetadata))
                {
                    writer.Write(_condition);
                }
                
                if (writer.ShouldSerialize(AnimatePropertyMetadata))
                {
                    writer.Write(_animate);
                }

                if (writer.ShouldSerialize(DesignModePropertyMetadata))
                {
                    writer.Write(_designMode);
                }
                
                if (writer.ShouldSerialize(BranchesCollectionMetadata))
                {
                    writer.Write(Branches);
                }
            }

            /// <summary>
            /// Reads name, animate and design mode straight from XML attributes; the condition is
            /// handled here only when it is not stored as a child element, in which case
            /// InnerLoadChildren loads it instead.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                
                _name = loader.GetString(NamePropertyMetadata);                
                _animate = loader.GetBoolean(AnimatePropertyMetadata);                
                _designMode = loader.GetEnum<Enumerations.DesignMode>(DesignModePropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    // Parsing of the condition text is deferred to the ExecuteDuringLoadOrImport
                    // callback instead of running inline during attribute loading.
                    ExecuteDuringLoadOrImport(delegate
                    {
                        SetCondition(loader.GetString(ConditionPropertyMetadata));
                    });
                }
            }
            
            /// <summary>
            /// Mirror of LoadPropertyAttributes: each attribute is written only when ShouldSave
            /// allows it for this object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }                
                
                if (saver.ShouldSave(this, AnimatePropertyMetadata))
                {
                    saver.AddAttribute(AnimatePropertyMetadata, _animate);
                }
                
                if (saver.ShouldSave(this, DesignModePropertyMetadata))
                {
                    saver.AddAttribute(DesignModePropertyMetadata, _designMode);
                }
                
                // The condition goes out as an attribute only when it is not saved as an element;
                // SaveChildren uses the opposite test, so at most one of the two writes it.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata)
                    && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.AddAttribute(ConditionPropertyMetadata, _condition);
                }
            }

            /// <summary>
            /// Loads the condition element and the branch children; the condition uses the
            /// collection index of its property descriptor and branches use the IfBranch collection
            /// index.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                {
                    loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
                }
                
                if (loader.ShouldLoad(BranchesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.NRWebWidgets_IfBranch);
                }
            }

            /// <summary>
            /// Writes the condition as a child element when element mode applies and the branches
            /// with their count, matching what InnerLoadChildren reads back.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                
                if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata)
                    && saver.ShouldSave(this, ConditionPropertyMetadata))
                {
                    saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
                }
                
                if (saver.ShouldSave(this, BranchesCollectionMetadata))
                {
                    saver.SaveChildren(this, BranchesCollectionMetadata, Branches, Branches.Count);
                }
            }

            /// <summary>
            /// Visitor hooks pass the concrete If so the visitor's overload for this type is the
            /// one that runs.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            
            /// <summary>
            /// Renders as a span element; the two CSS methods below add nothing to the dictionary
            /// and CssClasses is an empty array.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    return "span";
                }
            }
            
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                
            }
            
            /// <summary>
            /// Only changes to the branch collection raise the widget collection event; updates to
            /// other collections stop at the base handler.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                
                if (collection == BranchesCollectionMetadata)
                {
                    // Raise event
                    this.OnWidgetCollectionUpdated(reason);
                }
            }
            
            /// <summary>
            /// After a merge, raises a property update for each of name, condition, animate and
            /// design mode that wasSet reports, after the base has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                
                if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
                
                if (wasSet(ConditionPropertyMetadata)) { OnPropertyUpdate(ConditionPropertyMetadata); }

                if (wasSet(AnimatePropertyMetadata)) { OnPropertyUpdate(AnimatePropertyMetadata); }
                
                if (wasSet(DesignModePropertyMetadata)) { OnPropertyUpdate(DesignModePropertyMetadata);}
            }
            
            /// <summary>
            /// Copies name, animate and design mode from the matched foreign If with
            /// SetReason.Merge, or records each property the match says to skip in
            /// skippedProperties; the condition is merged separately in
            /// MergeExpressionsAndSQLExpressions.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                
                // Throws InvalidCastException if the matched foreign object is not an If.
                var foreignObject = (If)Match.ForeignObject;
                
                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(foreignObject.Name, SetReason.Merge);
                }
                
                if (Match.SkipProperty(AnimatePropertyMetadata))
                {
                    skippedProperties.Add(AnimatePropertyMetadata);
                }
                else
                {
                    SetAnimate(foreignObject.Animate, SetReason.Merge);
                }
                
                if (Match.SkipProperty(DesignModePropertyMetadata))
                {
                    skippedProperties.Add(DesignModePropertyMetadata);
                }
                else
                {
                    SetDesignMode(foreignObject.DesignMode, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the condition expression: a skipped condition is recorded, otherwise the
            /// foreign expression is copied with its references mapped to local objects through
            /// MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                
                var foreignObject = (If)Match.ForeignObject;

                if (Match.SkipProperty(ConditionPropertyMetadata, foreignObject?.Condition))
                {
                    skippedProperties.Add(ConditionPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, ConditionPropertyDescriptor,
                                                     foreignObject.Condition,
                                                     foreign => MatchTree.ForeignToLocal(foreign));

                    // SetExpression creates a deep clone which has the
                    // wrong Match reference
                    // Correct it by overriding with the foreign object
                    // value, which will produce a new match adequately
                    // linked to the correct local object
                    if (foreignObject.Condition != null)
                    {
                        Condition.Match = foreignObject.Condition.Match;
                        Condition.Match.LocalObject = Condition;
                    }
                }
            }

            /// <summary>
            /// Passes the condition's text resources to the action only when a condition exists and
            /// has translation resources registered for the Condition property.
            /// </summary>
            internal override void ApplyToTextResources(global::BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                                
                if (Condition != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "Condition", Condition))
                {
                    Condition.ApplyToTextResources(action);
                }
            }
            
            /// <summary>
            /// Scope lookups for this widget go through IfScopeEntry for single entries and
            /// IfScopeCache for the top-level cache.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new IfScopeEntry(parent, context, this);
            }
                
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new IfScopeCache(this);
            }
            
            /// <summary>
            /// A change to the condition or design mode advances the preview generation of this
            /// widget and of the objects that refer to it.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                
                if (wasSet(ConditionPropertyMetadata) || wasSet(DesignModePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            
#region IObjectWithWritableName implementation

            /// <summary>
            /// The name may be left empty; writes through this interface use
            /// NamePropertyDescriptor.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional { get { return true; } }
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

#endregion

            /// <summary>
            /// Built on first access and kept for the type: name, condition, animate, design mode,
            /// then a wrapper exposing the branch children under the label Branches.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                                                 {
                                                    NamePropertyDescriptor,
                                                    ConditionPropertyDescriptor,
                                                    AnimatePropertyDescriptor,
                                                    DesignModePropertyDescriptor,
                                                    new ChildrenWrapperPropertyDescriptor(
                                                         BridaNia.Model.Implementation.CollectionIndex.NRWebWidgets_IfBranch, 
                                                         "Branches")
                                                 };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// The merged list is built once under the type lock; while inheritedProperties holds
            /// nothing, the result is just the specific list reordered by CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(If))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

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

            /// <summary>
            /// Fixed help topic identifiers for the widget and for its property panel.
            /// </summary>
            public override int HelpId
            {
                get
                {
                    return 30007;
                }
            }

            public override int PropertyHelpId
            {
                get
                {
                    return 30029;
                }
            }

            /// <summary>
            /// Creates two branches with this If as parent; TrueBranch and FalseBranch read
            /// Branches at indexes 0 and 1, so a new If needs both.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                var defaultTrueBranch = new IfBranch(this);
                var defaultFalseBranch = new IfBranch(this);
            }

            /// <summary>
            /// Both accessors rely on at least two branches being present, which OnAfterInit and
            /// the import fix-up in RefreshState provide.
            /// </summary>
            public ServiceStudio.Model.Interfaces.IIfBranchWidget TrueBranch
            {
                get
                {
                    return Branches[0];
                }
            }

            public ServiceStudio.Model.Interfaces.IIfBranchWidget FalseBranch
            {
                get
                {
                    return Branches[1];
                }
            }

            /// <summary>
            /// Example: importing an If saved with a single branch adds one more branch, giving the
            /// two that FalseBranch expects at index 1.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // if an older If version is imported change the structure to have a true and a false branch only
                if (reason == RefreshReason.ImportedObject && Branches.IsSingle())
                {
                    new IfBranch(this);
                }
                
                // A design mode change advances each branch's preview generation here, in addition
                // to the If itself in InnerRefreshState.
                if (wasSet(DesignModePropertyMetadata))
                {
                    Branches.Apply(b => b.IncreasePreviewGeneration(ContentObjectChangeType.Self));
                }
            }
            
            public override bool ShowPermanentHighlight
            {
                get
                {
                    return true;
                }
            }
            
            /// <summary>
            /// The allowed design modes are run once, true and false, yielded in that order.
            /// </summary>
            IEnumerable<Enumerations.DesignMode> IWidgetWithDesignMode.ModesAllowed
            {
                get
                {
                    yield return Enumerations.DesignMode.RunOnce;
                    yield return Enumerations.DesignMode.True;
                    yield return Enumerations.DesignMode.False;
                }
            }

            string IWidgetWithDesignMode.TooltipForMode(Enumerations.DesignMode? mode)
            {
                return this.TooltipForMode(mode);
            }
            
            /// <summary>
            /// A forced mode overrides the stored DesignMode; for example forced False returns the
            /// False icon even when DesignMode is True, while RunOnce falls back to the widget's
            /// own Icon.
            /// </summary>
            public override Icon GetDesignModeIcon(Enumerations.DesignMode? forcedDesignMode)
            {
                var mode = forcedDesignMode ?? DesignMode;
                switch (mode)
                {
                    case Enumerations.DesignMode.True:
                        return @"ServiceStudio.Framework/Images/True.ico".ToIcon();
                    case Enumerations.DesignMode.False:
                        return @"ServiceStudio.Framework/Images/False.ico".ToIcon();
                    default:
                        return Icon;
                }
            }

            /// <summary>
            /// Nothing can be dropped into an If directly, and both drop handlers below report
            /// Forbidden with a null result.
            /// </summary>
            public override bool CanDropInside()
            {
                return false;
            }

            DropResult IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters,
                                                              AbstractWidget realDropTarget,
                                                              out DropHandleType handleType)
            {
                handleType = DropHandleType.Forbidden;
                return null;
            }

            DropResult IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters,
                                                                           AbstractWidget realDropTarget, bool after,
                                                                           out DropHandleType handleType)
            {
                handleType = DropHandleType.Forbidden;
                return null;
            }
            
            /// <summary>
            /// Public API
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                throw new InvalidOperationException("Unable to a custom widget as a direct children of an If widget");
            }

            /// <summary>
            /// Every widget type is refused; IfBranch gets its own message because branches here
            /// come from OnAfterInit and RefreshState.
            /// </summary>
            WidgetType IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                if (typeof(WidgetType) == typeof(IfBranch))
                {
                    throw new InvalidOperationException("Unable to manually add branches to an If widget: they are managed internally");
                }
                throw new InvalidOperationException(StringUtils.F("Unable to add {0} as a direct children of an If widget", typeof(WidgetType).FullName));
            }
            
            /// <summary>
            /// Indexes straight into Branches, so 0 gives the true branch and 1 the false branch.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IWidget IObjectWithWidgets.GetChildAtIndex(int index)
            {
                return Branches[index];
            }
            
            public void SetDesignMode(Enumerations.DesignMode mode)
            {
                DesignMode = mode;
            }
            
            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets
            {
                get { return Branches; }
            }

            /// <summary>
            /// The plugin API views cast the internal branch interface to the plugin branch
            /// interface.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IIfBranch ServiceStudio.PluginAPI.Model.UI.IIf.TrueBranch
            {
                get { return (ServiceStudio.PluginAPI.Model.UI.IIfBranch)TrueBranch; }
            }

            ServiceStudio.PluginAPI.Model.UI.IIfBranch ServiceStudio.PluginAPI.Model.UI.IIf.FalseBranch
            {
                get { return (ServiceStudio.PluginAPI.Model.UI.IIfBranch)FalseBranch; }
            }

            ServiceStudio.PluginAPI.Model.IExpression ServiceStudio.PluginAPI.Model.UI.IIf.Condition
            {
                get { return Condition; }
            }

            [DebuggerNonUserCode]
            public string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    return EmptyArray<string>.Instance;
                }
            }

            IBuiltinWidgetKind IBuiltinWidget.Kind
            {
                get { return Kind.Instance; }
            }

            /// <summary>
            /// Inside a reactive email the ReactiveEmailV2 feature usage is recorded, with no
            /// property descriptor, before the base records its own usages.
            /// </summary>
            internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                if (this.IsInsideReactiveEmail())  addUsage(ModelFeatures.ModelFeatures.ReactiveEmailV2, null);

                base.AddModelFeaturesUsages(addUsage);
            }

            /// <summary>
            /// The Animate property is hidden from the properties panel when the If sits inside a
            /// reactive email; every other decision is left to the base.
            /// </summary>
            internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
            {
                if (this.IsInsideReactiveEmail() && prop == AnimatePropertyDescriptor)
                {
                    return false;
                }

                return base.PropertyIsVisibleInProperties(prop);
            }
        }

        /// <summary>
        ///   Represents the metadata and the state of a If true and false branches
        /// </summary>
        /// <remarks>
        ///   Widgets that appear if the condition is true or false.
        /// </remarks>
        public sealed partial class IfBranch : AbstractNRWebWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch
        {
            #region IMobileWidget members

            /// <summary>
            /// Each access returns a new sequence built over a delegate that reads this branch's
            /// Metadata collection.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            /// <summary>
            /// Creates metadata of type T owned by this branch, passing a null key along with the
            /// given name and managedBy.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// Falls back to an empty sequence when the branch has no text resources container or
            /// that container has no resource list.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// Converts the model culture to a CultureInfo before updating the translation.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region IIfBranchWidget members

            /// <summary>
            /// Exposes ChildWidgets through the mobile widget interface via a delegate, and each
            /// access builds a new wrapper.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget.Widgets 
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c);
                }
            }

            /// <summary>
            /// The interface key is converted to an ObjectKey before the factory creates the widget
            /// under this branch.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            }

            /// <summary>
            /// Children that do not implement the signature interface are filtered out by OfType
            /// rather than causing a cast failure.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature.Widgets 
            {
                get
                {
                    return ChildWidgets.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>();
                }
            }

            #endregion

            public sealed override AbstractNRWebWidgetKind AbstractNRWebWidgetKind
            {
                get { return Kind.Instance; }
            }


            /// <summary>
            /// Anything other than false in Branch shows as True; for example Branch set to false
            /// gives False.
            /// </summary>
            public sealed override string DisplayName
            {
                get { return Branch == false ? "False" : "True"; }
            }

            /// <summary>
            /// Hides the base Parent with a typed one; the cast throws if the parent is not an If.
            /// </summary>
            public new If Parent
            {
                get { return (If)GetParent(); }
            }

            /// <summary>
            /// The action runs with the owning If as parent and this branch as the child.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<IfBranch>(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
        }
#endregion
    }
}
