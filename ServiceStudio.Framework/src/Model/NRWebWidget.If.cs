/*
 * Describes the If widget in the model tree: an Animate flag, a DesignMode, a boolean Condition
 * expression, and an ordered Branches sequence of IfBranch children. The static constructor builds
 * one set of metadata and descriptors that every instance shares. The field-level getter/setter
 * pairs write the backing fields directly, and Branches uses them to record undo steps. The
 * descriptors instead go through the public accessors such as SetName. The collection overrides
 * map each CollectionIndex to Branches or Condition and pass every other index to the base class.
 * The IParent and expression overrides keep those two collections in step with change
 * notifications, scope caches and undo.
 */
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
#pragma warning disable CS0618 // GetWidgetsAsCodeUnits is marked as Obsolete. It is still used while the old ServerCode transformation is supported
#pragma warning disable CS0612 // GetWidgetsAsCodeUnits is marked as Obsolete. It is still used while the old ServerCode transformation is supported
#pragma warning disable CS0169,CS0649,CS0414 // Field 'xyz' is never assigned to, and will always have its default value 'abc'
#pragma warning disable CS0109 // The member %QUALIFIED-EE-NAME% does not hide an inherited member; the new keyword is not required
#pragma warning disable CS1066 // The default value specified does not have to be explicit because it is the same as the type's default value
#pragma warning disable CS1062 // The name 'value' does not exist in the current context

#region Helper Usings

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Telemetry;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Concurrent;
using System.Security.AccessControl;
using System.Security.Principal;
using ServiceStudio.DragDrop;
using System.Xml.Serialization;
using ServiceStudio.ProcessWatcher;
using BridaNia.Internal.Db;
using static ServiceStudio.Expressions.AbstractExpression;
using Single = System.Single;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Diagnostics;

#endregion


namespace ServiceStudio.Model
{
 public static partial class NRWebWidgets
 {
  public sealed partial class If : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf, Model.Interfaces.IParent<NRWebWidgets.IfBranch>
  {
   /// <summary>
   /// Shared across all instances and bound to the public accessors in the static constructor, so
   /// edits made through a descriptor follow the same path as direct calls.
   /// </summary>
   public static readonly NamePropertyDescriptor<If> NamePropertyDescriptor;
   /// <summary>
   /// Has a getter but no setter, so the Condition descriptor cannot write the field directly;
   /// changes go through SetCondition or AddExpression/RemoveExpression. Its identity is also how
   /// the expression overrides below recognise the Condition expression.
   /// </summary>
   public static readonly ExpressionPropertyDescriptor<If> ConditionPropertyDescriptor;
   public static readonly BooleanPropertyDescriptor<If> AnimatePropertyDescriptor;
   public static readonly EnumPropertyDescriptor<If, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor;
   /// <summary>
   /// Fills the metadata first and the descriptors last, because the descriptors take the metadata
   /// objects as arguments. Each property gets two getter/setter pairs: one that touches the
   /// private field directly and one that goes through the public member.
   /// </summary>
   static If() 
   {
    NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null
   );
   // The direct-field lambdas cast their object argument to If, so they only work on If instances.
   _nameGetter = obj => ((If)obj)._name;
   _nameSetter = (obj, val) => ((If)obj)._name = val;
    ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null
   );
   _conditionGetter = obj => ((If)obj)._condition;
   _conditionSetter = (obj, val) => ((If)obj)._condition = val;
    AnimatePropertyMetadata = new PropertyMetadata("Animate", "Animation", false, "false", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null
   );
   _animateGetter = obj => ((If)obj)._animate;
   _animateSetter = (obj, val) => ((If)obj)._animate = val;
    DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, true, null
   );
   _designModeGetter = obj => ((If)obj)._designMode;
   _designModeSetter = (obj, val) => ((If)obj)._designMode = val;
    // Branches is typed by IfBranch.Kind and indexed by CollectionIndex.Branches;
    // AcceptsKindInCollection and GetChildCollectionMetadataForKind compare against that same
    // kind.
    BranchesCollectionMetadata = new CollectionMetadata(CollectionIndex.Branches, "Branches", false, false, true, false, false, false, false, null
    , "All", false, typeof(IfBranch.Kind), false, false, false, false, false, false, false, false, false, false
   );
   _branchesGetter = obj => ((If)obj)._branches;
   _branchesSetter = (obj, val) => ((If)obj)._branches = val;
    // Condition is modelled as a collection of expression kinds, so the single Condition
    // expression can be treated like any other child collection.
    ConditionCollectionMetadata = new CollectionMetadata(CollectionIndex.Condition, "Condition", false, false, false, true, false, false, false, null
    , null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false
   );
    Func<If, string> nameGetter = obj => obj.Name;
    // The name descriptor writes through SetName rather than assigning the field, so renames take
    // whatever path SetName applies.
    Action<If, string> nameSetter = (obj, val) => obj.SetName(val);
    Func<If, AbstractExpression> conditionGetter = obj => obj.Condition;
    Func<If, bool> animateGetter = obj => obj.Animate;
    Action<If, bool> animateSetter = (obj, val) => obj.Animate = val;
    Func<If, BridaNia.Model.Implementation.Enumerations.DesignMode> designModeGetter = obj => obj.DesignMode;
    Action<If, BridaNia.Model.Implementation.Enumerations.DesignMode> designModeSetter = (obj, val) => obj.DesignMode = val;
    NamePropertyDescriptor = new NamePropertyDescriptor<If>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, x => null, null), o => NamePropertyMetadata, nameGetter, nameSetter);
    ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<If>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, true, false, false, x => null, null), o => ConditionPropertyMetadata, conditionGetter, null, null, CollectionIndex.Condition, ConditionPropertyMetadata, false);
    // The default-value lambda reads AnimateDefaultValue from the instance it is given, so the
    // descriptor reports false as the default.
    AnimatePropertyDescriptor = new BooleanPropertyDescriptor<If>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Checkbox, "Animate", "Animate", null, null, false, false, false, true, true, false, false, x => ((If)x).AnimateDefaultValue, null), o => AnimatePropertyMetadata, animateGetter, animateSetter);
    // Unlike the other three descriptors, this one passes false in the two flag positions where
    // the others pass true, and its default comes from DesignModeDefaultValue.
    DesignModePropertyDescriptor = new EnumPropertyDescriptor<If, BridaNia.Model.Implementation.Enumerations.DesignMode>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumOrInt, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, x => ((If)x).DesignModeDefaultValue, null), o => DesignModePropertyMetadata, designModeGetter, designModeSetter);
   }
   
    /// <summary>
    /// Tells which child collections can hold, at any depth, an object of the queried type; the
    /// generic parameter named Type shadows System.Type here, so typeof(Type) is the caller's type
    /// argument. Each listed type yields Branches, and for example
    /// GetCollectionsThatMayHaveChildrenOfType&lt;IWidget&gt;() yields only
    /// BranchesCollectionMetadata. The method is an iterator, so nothing runs until the result is
    /// enumerated.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type> ()
    {
     if(typeof(Type) == typeof(AbstractVariable))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(AbstractWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(Argument))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(CustomEventHandler))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(CustomProperty))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ExtendedEvent))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ExtendedProperty))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     // IIntermediateObject is the one case with two collections: the inherited Metadata collection
     // comes first, then Branches.
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
     {
      yield return AbstractNonReferenceWidget. MetadataCollectionMetadata; 
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(NRWebWidgets.CustomWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(Variables.AbstractInputParameter))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     // An unlisted type yields nothing; it is only passed to the selector check, which runs when
     // the sequence is enumerated to its end.
     AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
    
    /// <summary>
    /// The direct variant covers fewer types than the method above, because it only counts
    /// immediate children. For IIntermediateObject it yields only the Metadata collection:
    /// intermediate objects deeper in the tree can be reached through Branches, but none sits
    /// directly in it.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type> ()
    {
     if(typeof(Type) == typeof(AbstractWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
     {
      yield return AbstractNonReferenceWidget. MetadataCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
     {
      yield return BranchesCollectionMetadata; 
      yield break;
     }
     // As above, types outside the list produce an empty sequence plus the selector check.
     AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
    
    #region Members

    // Widget
    private static PropertyMetadata NamePropertyMetadata;
    /// <summary>
    /// Backing field for Name; the descriptor reads and writes it through Name and SetName.
    /// </summary>
    private string _name;
    private static readonly Func<NRWebWidgets.If, string> _nameGetter;
    private static readonly Action<NRWebWidgets.If, string> _nameSetter;
    // Widget
    private static PropertyMetadata ConditionPropertyMetadata;
    /// <summary>
    /// The single Condition expression, or null when none is set; ChildCollectionIsEmpty treats
    /// null as an empty Condition collection.
    /// </summary>
    private Expressions.AbstractExpression _condition;
    private static readonly Func<NRWebWidgets.If, Expressions.AbstractExpression> _conditionGetter;
    private static readonly Action<NRWebWidgets.If, Expressions.AbstractExpression> _conditionSetter;
    // WebTools.Widget
    private static PropertyMetadata AnimatePropertyMetadata;
    /// <summary>
    /// Backing field for Animate; AnimateDefaultValue is false, matching the bool default.
    /// </summary>
    private bool _animate;
    private static readonly Func<NRWebWidgets.If, bool> _animateGetter;
    private static readonly Action<NRWebWidgets.If, bool> _animateSetter;
    // NRWebWidgets.AbstractTopLevelWidget
    private static PropertyMetadata DesignModePropertyMetadata;
    /// <summary>
    /// Backing field for DesignMode, whose default is DesignMode.WYSIWYG.
    /// </summary>
    private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
    private static readonly Func<NRWebWidgets.If, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter;
    private static readonly Action<NRWebWidgets.If, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter;
    // Model.Interfaces.IIfWidget
    private static CollectionMetadata BranchesCollectionMetadata;
    /// <summary>
    /// May be null until AddChild or InitializeCollectionDuringLoad creates the sequence, so
    /// readers either check for null or go through Collections helpers.
    /// </summary>
    private ISSSequence<NRWebWidgets.IfBranch> _branches;
    /// <summary>
    /// Raw field accessors that Undo.Operations.CreateChangeField uses to capture and restore the
    /// Branches reference without going back through the property setter.
    /// </summary>
    private static readonly Func<NRWebWidgets.If, ISSSequence<NRWebWidgets.IfBranch>> _branchesGetter;
    private static readonly Action<NRWebWidgets.If, ISSSequence<NRWebWidgets.IfBranch>> _branchesSetter;
    // NRWidget
    private static CollectionMetadata ConditionCollectionMetadata;
    
    /// <summary>
    /// Merges the ordering of Branches with the matched object from the other side of a merge,
    /// after the base class has merged its own sequences. The foreign object is cast to If, so the
    /// match must pair If with If, or the cast throws.
    /// </summary>
    internal override void MergeSequencesOrder()
    {
     base.MergeSequencesOrder();
     var foreignObj = (NRWebWidgets.If)Match.ForeignObject;
     
     // Merging is skipped when the match says to skip Branches or when Branches is null. A true
     // result from MergeOrderWith is reported as ChildMoved on Branches; false raises nothing.
     if (!Match.SkipProperty(CollectionIndex.Branches))
     {
      if (Branches       != null && Branches       .MergeOrderWith(foreignObj.Branches)) { OnCollectionUpdate(BranchesCollectionMetadata,        global::ServiceStudio.Model.UpdateReason.ChildMoved); }
     }
    }


    #endregion
    
    #region ChildCollections
    
    /// <summary>
    /// Lists all four child collections in a fixed order: the inherited TextResources, then
    /// Branches, the inherited Metadata, and finally Condition.
    /// </summary>
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
    {
     get 
     { 
      yield return TextResourcesCollectionMetadata;
      yield return BranchesCollectionMetadata;
      yield return MetadataCollectionMetadata;
      yield return ConditionCollectionMetadata;
     }
    }
    
    #endregion

    #region AcceptsKindInCollection



    /// <summary>
    /// Branches accepts only the exact IfBranch kind singleton, compared by reference, while
    /// Condition accepts any expression kind. In both cases the kind must also pass IsAllowedIn for
    /// this widget, and every other index is decided by the base class.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) 
    {
     switch(collectionIndex)
     {
      case CollectionIndex.Branches: return childKind == AbstractNRWebWidgetKind<NRWebWidgets.IfBranch.Kind>.Instance && childKind.IsAllowedIn(this);
      case CollectionIndex.Condition: return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
      default: return base.AcceptsKindInCollection(collectionIndex, childKind); 
     }
    }

    #endregion

    #region TryGetChildCollection



    /// <summary>
    /// Branches returns the field itself, which can be null. Condition wraps the lone expression
    /// with Collections.ToSSSequence, so callers see it as a collection. skipUnloadedObjects is
    /// only passed on to the base class.
    /// </summary>
    protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
     switch(collectionIndex)
     {
      case CollectionIndex.Branches: return _branches;
      case CollectionIndex.Condition: return Collections.ToSSSequence(Condition);
      default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
     }
    }

    #endregion

    #region InitializeCollectionDuringLoad


    /// <summary>
    /// Prepares Branches before loaded items are added, and the debug checks expect the current
    /// sequence to be read-only. When the feature flag is set, a collection that may contain system
    /// objects is also accepted.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
     switch (collectionIndex)
     {
      case CollectionIndex.Branches:
      if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
      DebugExtensions.MustBeTrue(_branches.IsReadOnly);
      } 
      else {
      DebugExtensions.MustBeTrue(_branches.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
      }
      // With no existing items, a fresh sequence is sized to the incoming count.
      if (Collections.IsEmpty(_branches))
      {
       _branches = Collections.CreateSSSequence<NRWebWidgets.IfBranch>(this, BranchesCollectionMetadata, capacity);
      }
      else
      {
       // Existing items must all come from the system structure; they are kept and copied in
       // first. For example, with 2 system branches and capacity 3, the new sequence is created
       // with capacity 5 and starts with those 2 branches.
       DebugExtensions.MustBeTrue(_branches.All(x=>x.FromSystemStructure));
       ISSSequence<NRWebWidgets.IfBranch> oldSequence = _branches;
       _branches = Collections.CreateSSSequence<NRWebWidgets.IfBranch>(this, BranchesCollectionMetadata, capacity + oldSequence.Count);
       _branches.AddAll(oldSequence);
      }
      
      break;
      default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break; 
     }
    }


    #endregion



    #region ChildCollectionIsEmpty


    /// <summary>
    /// Answers per collection without building a wrapper: Branches uses Collections.IsEmpty, and
    /// Condition is empty exactly when no expression is set.
    /// </summary>
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
     switch (collectionIndex)
     {
      case CollectionIndex.Branches: return Collections.IsEmpty(Branches);
      case CollectionIndex.Condition: return Condition == null;
      default: return base.ChildCollectionIsEmpty(collectionIndex);;
     }
    }

    #endregion

    #region ChangeParent

    // Parent implementation

    void Model.Interfaces.IParent<NRWebWidgets.IfBranch>.AddChild(NRWebWidgets.IfBranch child, bool isLazyLoading)
    {
     // Refresh any caches dependent on the scope of this model element, if the change is not lazy loading due to deserialization.
     OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
     {
      // Collections.Initialize supplies a sequence when Branches has none; assigning it through
      // the private setter records an undo step only when the reference actually changes. Both
      // steps run inside the scope-cache callback so the caches see the new child.
      Branches = Collections.Initialize(Branches, this, BranchesCollectionMetadata);
      DebugExtensions.AndCheckResult(Branches.Add(child));
     });


     // Runs after the child is in Branches; the ChildCreated notification for the collection
     // follows.
     OnAfterChildAdded(child);
     OnCollectionUpdate(BranchesCollectionMetadata,        global::ServiceStudio.Model.UpdateReason.ChildCreated        );
    }


    /// <summary>
    /// Removes an IfBranch and reports it, passing its former position to OnAfterChildRemoved.
    /// </summary>
    void Model.Interfaces.IParent<NRWebWidgets.IfBranch>.RemoveChild(NRWebWidgets.IfBranch child)
    {
     // The index is read before RemoveAt because afterwards the child is no longer in Branches;
     // the debug check asserts on the result.
     int  indexInParent =                DebugExtensions.AndCheckResult(Branches.IndexOf(child));
     // Refresh any caches dependent on the scope of this model element, if the change is not lazy loading due to deserialization.
     OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading:false, () =>
     {
      // Removal always passes isLazyLoading false, so the scope caches are refreshed for every
      // removal.
      Branches.RemoveAt(indexInParent);

     });

     // The collection notification comes before OnAfterChildRemoved here, the reverse of the order
     // used in AddChild.
     OnCollectionUpdate(BranchesCollectionMetadata,        global::ServiceStudio.Model.UpdateReason.ChildDeleted        );
     OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// Passes a branch's change upward as ChildUpdated on Branches, keeping the original metadata,
    /// its owner and the ignoreChangeTracking flag, then runs the per-child hook.
    /// </summary>
    void Model.Interfaces.IParent<NRWebWidgets.IfBranch>.OnChildUpdate (NRWebWidgets.IfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
     OnCollectionUpdate(BranchesCollectionMetadata,       global::ServiceStudio.Model.UpdateReason.ChildUpdated        , originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
     OnAfterChildUpdated(child);
    }

    /// <summary>
    /// Every IfBranch child lives in Branches, so the argument is not inspected.
    /// </summary>
    CollectionMetadata Model.Interfaces.IParent<NRWebWidgets.IfBranch>.GetChildCollectionMetadata(NRWebWidgets.IfBranch child)
    {
     return BranchesCollectionMetadata;
    }

    /// <summary>
    /// Returns the live sequence, which may be null if no branch has been added or loaded.
    /// </summary>
    ServiceStudio.Model.ISSCollection<NRWebWidgets.IfBranch> Model.Interfaces.IParent<NRWebWidgets.IfBranch>.GetChildCollection(NRWebWidgets.IfBranch child)
    {
     return Branches;
    }

    #endregion

    #region GetChildCollectionMetadataForKind

    /// <summary>
    /// Maps the IfBranch kind singleton to Branches by reference comparison; any other kind is
    /// resolved by the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
     if(kind ==  AbstractNRWebWidgetKind<NRWebWidgets.IfBranch.Kind>.Instance) return BranchesCollectionMetadata;
     return base.GetChildCollectionMetadataForKind(kind);
    }
    #endregion

            
    #region Member Properties

    /// <summary>
    /// The setter is private, so outside code changes the branches only through the IParent
    /// methods.
    /// </summary>
    public ISSSequence<NRWebWidgets.IfBranch> Branches 
    {
     get                                        { return _branches;         }
     private set
     {
      if (_branches != value)
      {
        // The undo record is taken before assigning, so the getter captures the old sequence that
        // undo will restore. Assigning the same reference records nothing.
        Undo.Operations.CreateChangeField(this, _branchesGetter, _branchesSetter);
        _branches         = value;
      }
     }
    }

    /// <summary>
    /// Read-only; the Condition descriptor has no setter either.
    /// </summary>
    public Expressions.AbstractExpression Condition
    {
     get                                        { return _condition;        }
    }

    /// <summary>
    /// Hands the text to AbstractExpression.SetExpression together with
    /// ConditionPropertyDescriptor, which decides how the text becomes the Condition expression.
    /// </summary>
    public void SetCondition(string value)
    {
     AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
    }

    #endregion

    #region Expressions
    /// <summary>
    /// Condition is the only expression collection this widget declares.
    /// </summary>
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions 
    {
     get 
     { 
      yield return ConditionCollectionMetadata;
     }
    }
    #endregion

    #region GetExpression

    /// <summary>
    /// Maps CollectionIndex.Condition to the current expression, which may be null; other indexes
    /// go to the base class.
    /// </summary>
    public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) 
    {
     switch(expressionIndex)
     {
      case CollectionIndex.Condition: return Condition;
      default: return base.GetExpression(expressionIndex);
     }
    }
    #endregion

    #region AddExpression

    /// <summary>
    /// Recognises the Condition expression by the identity of its associated descriptor. Only one
    /// Condition may exist, which the debug check enforces, before the expression is stored with
    /// reason PropertyChanged. Expressions tied to other descriptors go to the base class.
    /// </summary>
    protected sealed override void AddExpression(AbstractExpression child)  
    {
    if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
    {
     DebugExtensions.MustNotBeSet(Condition);
     SetCondition(child, global::ServiceStudio.Model.SetReason.PropertyChanged);
     OnAfterChildAdded(child);
     return;
    }
     base.AddExpression(child);
    }
    #endregion

    #region RemoveExpression

    /// <summary>
    /// The debug check expects a Condition to be present; it is cleared to null with reason
    /// PropertyChanged. Expressions that do not match are handled by the base class.
    /// </summary>
    protected sealed override void RemoveExpression(AbstractExpression child) 
    {
    if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
    {
     DebugExtensions.MustBeSet(Condition);
     SetCondition(null, global::ServiceStudio.Model.SetReason.PropertyChanged);
     return;
    }
     base.RemoveExpression(child);
    }
    #endregion

    #region GetExpressionCollectionId

    /// <summary>
    /// Uses the same descriptor-identity test to report that the Condition expression belongs to
    /// ConditionCollectionMetadata.
    /// </summary>
    protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)  
    {
    if(child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
    {
     return ConditionCollectionMetadata;  
    }
     return base.GetExpressionCollectionId(child);
    }
    #endregion

    #region GetRequiredExpressionTypes
    /// <summary>
    /// The Condition must be of Boolean type, resolved against the owning eSpace; an If whose
    /// condition yields, say, a Text value does not meet this requirement.
    /// </summary>
    public sealed override Expressions.RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
    {
     if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) return new Expressions.RequiredTypes(OwnerESpace,TypeKind.Boolean);

     return base.GetRequiredExpressionTypes(exprProperty);
    }
    #endregion

    #region ValidateMandatoryOfExpression
    /// <summary>
    /// Mandatory checks for Condition are delegated to its descriptor, which reports through
    /// addMessage; other expression properties go to the base class.
    /// </summary>
    public sealed override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
    {
     if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
     else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
    }
    #endregion

    #region Default Values

    // Widget Defaults
    public bool AnimateDefaultValue
    {
     // The value that AnimatePropertyDescriptor reports as the Animate default.
     get                                          { return                       false; }
    }
    // NRWebWidgets.AbstractTopLevelWidget Defaults
    public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue
    {
     // The value that DesignModePropertyDescriptor reports as the DesignMode default.
     get                                          { return BridaNia.Model.Implementation.Enumerations.DesignMode.WYSIWYG; }
    }

    #endregion

    #region Constructors

    private void InitializeDefaultValues()
    {
     if(!Animate)   { Animate = AnimateDefaultValue;}
     if(DesignMode == BridaNia.Model.Implementation.Enumerations.DesignMode.WYSIWYG) { DesignMode = DesignModeDefaultValue;}
    }

    /// <summary>
    /// The four public constructors accept the parent types an If can be created under and pass
    /// each one on as IParent&lt;AbstractTopLevelWidget&gt;. That cast is checked at run time, so a
    /// parent type that does not implement the interface throws InvalidCastException.
    /// </summary>
    public If (NRNodes.AbstractWebContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget>)parent, name) {}
    public If (NRWebWidgets.CustomPlaceholderWidget parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget>)parent, name) {}
    public If (NRWebWidgets.Placeholder parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget>)parent, name) {}
    public If (NRWebWidgets.PlaceholderArgument parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget>)parent, name) {}
    #endregion
   
  }
 }
  
}

#pragma warning restore CS0169,CS0649,CS0414 // Field 'xyz' is never assigned to, and will always have its default value 'abc'
#pragma warning restore CS0109 // The member %QUALIFIED-EE-NAME% does not hide an inherited member; the new keyword is not required
#pragma warning restore CS1066 // The default value specified does not have to be explicit because it is the same as the type's default value
#pragma warning restore CS1062 // The name 'value' does not exist in the current context
#pragma warning restore CS0618 // GetWidgetsAsCodeUnits is marked as Obsolete. It is still used while the old ServerCode transformation is supported
#pragma warning restore CS0612 // GetWidgetsAsCodeUnits is marked as Obsolete. It is still used while the old ServerCode transformation is supported
