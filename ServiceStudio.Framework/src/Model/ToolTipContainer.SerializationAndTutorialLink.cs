/*
 * Holds the model code for two tutorial widget types and the scope helpers of their container
 * base, split across partial class pieces. ToolTipContainer keeps an expression-valued ToolTip,
 * and TutorialLink keeps a reference to a tutorial, registering itself as one of that tutorial's
 * referers. Each type persists its value three ways: binary undo serialization through Serialize
 * and the IUndoDeserializer constructor, XML attributes or child elements, and merge from a
 * matched foreign object. Static metadata and descriptors identify the property to serializers,
 * mergers and change events. Property lists are built once and cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using C5;
using BridaNia.Model.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model
{
public static partial class TutorialWidgets
{
#region Container nested element

// PropertyMetadata and PropertyDescriptors for property ToolTip
#region ToolTip



public sealed partial class ToolTipContainer : TutorialWidgets.AbstractContainer, IContainerWidget
{
/// <summary>
/// Metadata for the ToolTip property. It is the key handed to the binary writer, the XML loader and
/// saver, the merge skip check and OnPropertyUpdate.
/// </summary>
static readonly PropertyMetadata ToolTipPropertyMetadata = new PropertyMetadata("ToolTip", null, false, String.Empty, true,
            										false, false, false, false, false, false, false, false, false, false, false, false, false);

static readonly Func<TutorialWidgets.ToolTipContainer, ServiceStudio.Expressions.AbstractExpression> _toolTipGetter = (obj) => obj._toolTip;
static readonly Action<TutorialWidgets.ToolTipContainer, ServiceStudio.Expressions.AbstractExpression> _toolTipSetter = (obj, val) => obj._toolTip = val;
/// <summary>
/// Collection metadata for the ToolTip slot, bound to CollectionIndex.ToolTip with
/// AbstractExpressionKind as the element kind, because the tooltip expression can be stored as a
/// child of that collection.
/// </summary>
static readonly CollectionMetadata ToolTipCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ToolTip,
            										null,
            										false,
            										false,
            										false,
            										true,
            										false,
            										false,
            										false,
            										null,
            										null,
            										false,
                                                    typeof(ServiceStudio.Expressions.AbstractExpressionKind),
            										false,
            										false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false,
                                                    false);
            
/// <summary>
/// Container-typed descriptor whose getter reads ToolTip and whose setter is null. Values are
/// written through SetToolTip when loading and through AbstractExpression.SetExpression when
/// merging. Its CollectionIndex tells InnerLoadChildren and SaveChildren where the child lives.
/// </summary>
static readonly ExpressionPropertyDescriptor<TutorialWidgets.ToolTipContainer> ToolTipPropertyDescriptor = new ExpressionPropertyDescriptor<TutorialWidgets.ToolTipContainer>(
                                                                                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Container, "ToolTip", "ToolTip", null, null, false, false, false, true, true, false, false, obj => null, null), 
                                                					o => ToolTipPropertyMetadata,
                                                					(TutorialWidgets.ToolTipContainer obj) => obj.ToolTip,
                                                					null, 
                                                					null,
                                                					BridaNia.Model.Implementation.CollectionIndex.ToolTip,
                                                					ToolTipPropertyMetadata,
                                                					false);
// Constructors for ToolTipContainer
		static ToolTipContainer()
		{
		}
		/// <summary>
		/// Each typed-parent constructor casts its parent to IParent&lt;AbstractTopLevelWidget&gt;,
		/// so every parent kind goes through the same initialising constructor.
		/// </summary>
		public ToolTipContainer(ScriptNodes.Task parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{

		}
		public ToolTipContainer(TutorialWidgets.IfBranch parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{

		}
		public ToolTipContainer(TutorialWidgets.SubTask parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{

		}
		public ToolTipContainer(TutorialWidgets.ListItem parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{

		}
		public ToolTipContainer(TutorialWidgets.AbstractContainer parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{

		}
		/// <summary>
		/// OnAfterInit runs while the write lock is held, and the finally block releases the lock
		/// even if OnAfterInit throws.
		/// </summary>
		public ToolTipContainer(IParent<TutorialWidgets.AbstractTopLevelWidget> parent)
			: base(parent)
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
		/// <summary>
		/// Key-only constructor. It takes no lock and does not call OnAfterInit, unlike the
		/// parent-taking constructors.
		/// </summary>
		private ToolTipContainer(ObjectKey key)
			: base(key)
		{
		}

		/// <summary>
		/// Keyed variant for the model API. It is initialised under the write lock like the public
		/// parent constructor.
		/// </summary>
		[ModelAPIConstructor]
		internal ToolTipContainer(IParent<TutorialWidgets.AbstractTopLevelWidget> parent, ObjectKey key): base(parent, key)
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
		/// <summary>
		/// Rebuilds state from an undo stream. Base state is read first and _toolTip second, the
		/// same order Serialize writes them, so changing either side alone would misalign the
		/// stream.
		/// </summary>
		public ToolTipContainer(IUndoDeserializer reader) : base(reader)
		{
		     #pragma warning disable
		     ((IBinaryDeserializer)reader).Read(out _toolTip);
		     #pragma warning restore
		}

		// Serialization and Loading of attributes

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			// The tooltip is written only when the writer accepts ToolTipPropertyMetadata.
			if (writer.ShouldSerialize(ToolTipPropertyMetadata))
			{
				writer.Write(_toolTip);
			}
			
		}


		// Load Property Attributes
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
		base.LoadPropertyAttributes(loader);
		// When the tooltip is stored as a child element, this returns true and InnerLoadChildren
		// reads it. Otherwise the attribute string is read and handed to SetToolTip inside
		// ExecuteDuringLoadOrImport.
		if (!loader.LoadExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata))
		   {
		ExecuteDuringLoadOrImport(() => SetToolTip(loader.GetString(ToolTipPropertyMetadata)));
		}
		}
		// Save Property Attributes
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
		   base.SavePropertyAttributes(saver);
		   // Attribute form is used only when the element form is not chosen and ShouldSave allows
		   // it. This mirrors the branch in LoadPropertyAttributes.
		   if (!saver.SaveExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata) && saver.ShouldSave(this, ToolTipPropertyMetadata))
		   {
		     saver.AddAttribute(ToolTipPropertyMetadata, _toolTip);
		   }
		   
		}
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
		
		// The element-form counterpart of the attribute branch in LoadPropertyAttributes. The
		// expression is loaded as a child into the ToolTip collection slot.
		if (loader.LoadExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata))
		     {
		     loader.LoadChildren(this, ToolTipPropertyDescriptor.CollectionIndex);
		}
		}
		
		
		public override void SaveChildren(IXmlSerializer saver)
		{
		  base.SaveChildren(saver);
		  
		  	// The element test here is the opposite of the one in SavePropertyAttributes, so for a
		  	// given saver the tooltip is saved as a child or as an attribute, not both.
		  	if (saver.SaveExpressionOrSQLExpressionAsElement(ToolTipPropertyMetadata) && saver.ShouldSave(this, ToolTipPropertyMetadata))
		  	{
		  		saver.SaveChild(ToolTipPropertyMetadata, ToolTipPropertyDescriptor.CollectionIndex, ToolTip);
		  	}
		  
		}
}
#endregion



#region Accept

public sealed partial class ToolTipContainer 
{
		
		
		/// <summary>
		/// Double dispatch: the overload chosen on the visitor is the ToolTipContainer one.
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
		protected override void  CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
		{
			visitor.OnExit(this);
		}
		/// <summary>
		/// No CSS classes are reported; a shared empty array is returned instead of a new one on
		/// each call.
		/// </summary>
		[DebuggerNonUserCode]
		public override string[] CssClasses {[DebuggerNonUserCode] get {return EmptyArray<String>.Instance;}}
}
#endregion



#region State Refresh
public sealed partial class ToolTipContainer 
{
		/// <summary>
		/// After a merge, a property update event is raised for ToolTip only if the merge set it.
		/// Base properties are handled first by the base call.
		/// </summary>
		protected override  void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(ToolTipPropertyMetadata))
			{
				OnPropertyUpdate(ToolTipPropertyMetadata);
			}
		}		
}
#endregion

#region Merge
public sealed partial class ToolTipContainer 
{
    /// <summary>
    /// Merges the tooltip from the matched foreign object. If SkipProperty says to skip, the
    /// property is recorded in skippedProperties. Otherwise the foreign expression is copied in,
    /// with the ForeignToLocal mapping translating objects it refers to into their local
    /// counterparts.
    /// </summary>
    internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
    {
        base.MergeExpressionsAndSQLExpressions(skippedProperties);
        var match = (ToolTipContainer)Match.ForeignObject;
        if (MergeExtensions.SkipProperty(Match, ToolTipPropertyMetadata,match?.ToolTip))
        {
            skippedProperties.Add(ToolTipPropertyMetadata);
        }
        else
        {
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ToolTipPropertyDescriptor, match.ToolTip, (obj) => MatchTree.ForeignToLocal(obj));
            // The new local expression takes over the foreign expression's Match, and that match's
            // LocalObject is pointed back at the local copy, so the merge tree links to the copy.
            if (match.ToolTip != null)
            {
                ToolTip.Match = match.ToolTip.Match;
                ToolTip.Match.LocalObject = ToolTip;
            }
        }
    }
}
#endregion

#region TranslationResources
public sealed partial class ToolTipContainer 
{
	    /// <summary>
	    /// Base text resources are visited before the tooltip's.
	    /// </summary>
	    internal override void ApplyToTextResources (global::BridaNia.Model.Implementation.VisitTextResource action)
	    {	
	        base.ApplyToTextResources(action);
		    // Text resources are visited only when a tooltip exists and its property is marked as
		    // carrying translations.
		    if(ToolTip!=null && AbstractObjectKind.HasTranslationResources(this,global::BridaNia.Model.Implementation.TextResourceType.Property,"ToolTip",ToolTip))
		    {
	            ToolTip.ApplyToTextResources(action);
		    }
	    }
}
#endregion
#region Scope
public sealed partial class ToolTipContainer 
{
		/// <summary>
		/// Scope lookups for this widget use the ToolTipContainer-specific entry and cache types.
		/// </summary>
		public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new ToolTipContainerScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
		    return new ToolTipContainerScopeCache(this);
		}
}
#endregion

#region Properties
public sealed partial class ToolTipContainer 
{
		/// <summary>
		/// Static caches shared by every ToolTipContainer instance.
		/// </summary>
		private static List<IPropertyDescriptor> inheritedProperties; 
		// Override the SpecificProperties and the PropertyCollection
		private static List<IPropertyDescriptor> specificProperties = null;
		/// <summary>
		/// Built lazily on first read without a lock, and holds only the ToolTip descriptor.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection			
		{
			get 
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>{ ToolTipPropertyDescriptor};
				}
				return specificProperties;
			}
		}
	
		private static List<IPropertyDescriptor> propertyCollection = null;
		protected override List<IPropertyDescriptor> PropertyCollection			
		{
			get 
			{
			    // Locking on the type object serialises the first build of the shared lists.
			    // inheritedProperties starts empty here, so the list is [] plus [ToolTip], giving
			    // [ToolTip] before CustomizePropertiesOrder reorders it in place.
			    lock(typeof(ToolTipContainer))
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
	
}
#endregion
#endregion

#region TutorialWidgets.TutorialLink nested class

		public sealed partial class TutorialLink : AbstractLink, IReferer
		{
		/// <summary>
		/// Returns the shared kind instance for TutorialLink.Kind.
		/// </summary>
		public sealed override TutorialWidgets.AbstractLinkKind AbstractLinkKind { get { return TutorialWidgets.AbstractLinkKind<TutorialWidgets.TutorialLink.Kind>.Instance;} }
		}

#region State

		public sealed partial class TutorialLink : AbstractLink
		{
		/// <summary>
		/// The referenced tutorial. Changes made through SetTutorial keep that tutorial's referer
		/// list in step with this field.
		/// </summary>
		private ScriptFlows.AbstractTutorial _tutorial;
		#region delegates for property Tutorial
		/// <summary>
		/// Field accessors that SetTutorial passes to the undo change-field operation.
		/// </summary>
		static readonly Func<TutorialWidgets.TutorialLink, ScriptFlows.AbstractTutorial> _tutorialGetter = (obj) => obj._tutorial;
		static readonly Action<TutorialWidgets.TutorialLink, ScriptFlows.AbstractTutorial> _tutorialSetter = (obj, val) => obj._tutorial = val;
		#endregion
		static readonly PropertyMetadata TutorialPropertyMetadata = new PropertyMetadata("Tutorial", null, false, String.Empty, true,
		            										false, false, false, false, false, false, false, false, false, false, false, false, false);
		
		/// <summary>
		/// Reference descriptor whose getter and setter go through the Tutorial property. Writes
		/// made through the descriptor therefore reach SetTutorial with SetReason.PropertyChanged.
		/// </summary>
		static readonly ModelObjectPropertyDescriptor<TutorialWidgets.TutorialLink, ScriptFlows.AbstractTutorial> TutorialPropertyDescriptor = 
		                                                                        new ModelObjectPropertyDescriptor<TutorialWidgets.TutorialLink, ScriptFlows.AbstractTutorial>(
		                                                                            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Tutorial", "Tutorial", null, null, false, false, false, true, true, false, false, obj => null, null), 
		                                                						o => TutorialPropertyMetadata,
		                                                						(TutorialWidgets.TutorialLink obj) => obj.Tutorial,
		                                                						(obj, val) => obj.Tutorial = val
		                                                						);

		/// <summary>
		/// Does nothing when the same reference is assigned again. Otherwise it records an undo
		/// change, assigns the field, moves referer registration, and raises a property update, all
		/// under the write lock.
		/// </summary>
		private void SetTutorial(ScriptFlows.AbstractTutorial value, SetReason reason)
		{
			if (!ReferenceEquals(_tutorial, value))
			{
				EnterWriteLock();
				try
				{
					ScriptFlows.AbstractTutorial previousTutorial = _tutorial;
					// Runs before the assignment, while _tutorial still holds the previous value.
					ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.TutorialLink, ScriptFlows.AbstractTutorial>(this, _tutorialGetter, _tutorialSetter, TutorialPropertyDescriptor.PropertyCSharpType);
					_tutorial = value;
					// The new tutorial registers this link before the old one drops it. For
					// example, switching from A to B calls B.AddReferer(this) and then
					// A.RemoveReferer(this); null on either side skips that call.
					if (_tutorial != null)
					{
						_tutorial.AddReferer(this);
					}
					if (previousTutorial != null)
					{
						previousTutorial.RemoveReferer(this);
					}
					OnPropertyUpdate(TutorialPropertyMetadata);
				}
				finally
				{
					ExitWriteLock();
				}
			}
		}
		public ScriptFlows.AbstractTutorial Tutorial
		{
			get { return _tutorial; }
			set { SetTutorial(value, SetReason.PropertyChanged); }
		}

		public TutorialLink(ScriptNodes.Task parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{
		}
		public TutorialLink(TutorialWidgets.IfBranch parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{
		}
		public TutorialLink(TutorialWidgets.SubTask parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{
		}
		public TutorialLink(TutorialWidgets.ListItem parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{
		}
		public TutorialLink(TutorialWidgets.AbstractContainer parent)
			: this((IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
		{
		}
		/// <summary>
		/// The parent constructor calls OnAfterInit under the write lock and releases the lock in
		/// finally.
		/// </summary>
		public TutorialLink(IParent<TutorialWidgets.AbstractTopLevelWidget> parent)
			: base(parent)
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
		private TutorialLink(ObjectKey key)
			: base(key)
		{
		}

		[ModelAPIConstructor]
		internal TutorialLink(IParent<TutorialWidgets.AbstractTopLevelWidget> parent, ObjectKey key): base(parent, key)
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
		/// <summary>
		/// Reads _tutorial straight into the field after base state, matching Serialize's order. No
		/// referer registration, undo record or update event happens here.
		/// </summary>
		public TutorialLink(IUndoDeserializer reader) : base(reader)
		{
		     #pragma warning disable
		     ((IBinaryDeserializer)reader).Read(out _tutorial);
		     #pragma warning restore
		}
		// Serialization and Loading of attributes

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(TutorialPropertyMetadata))
			{
				writer.Write(_tutorial);
			}
			
		}


		// Load Property Attributes
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
		base.LoadPropertyAttributes(loader);
		
		   	// Assigns the field directly rather than through SetTutorial, so loading records no
		   	// undo change, does not call AddReferer and raises no property update.
		   	_tutorial = loader.LoadReference<ScriptFlows.AbstractTutorial>(this, TutorialPropertyMetadata);
		}
		// Save Property Attributes
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
		      base.SavePropertyAttributes(saver);
		   	 if (saver.ShouldSave(this, TutorialPropertyMetadata))
		        {
		   	 // Saved as a reference only when ShouldSave allows; a null tutorial is passed as
		   	 // null.
		   	 saver.SaveReference(this, TutorialPropertyMetadata, null, _tutorial == null? null : _tutorial);
		        }
		
		}
		}

		public sealed partial class TutorialLink : AbstractLink
		{
		#region Referer methods
		/// <summary>
		/// When the replaced object is the current tutorial, the link is moved through SetTutorial
		/// with ReferenceReplaced. The as-cast yields null if newObject is not an AbstractTutorial,
		/// and the link is then cleared.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);
		
			if ((_tutorial != null) && ReferenceEquals(previousObject, _tutorial))
		    {
		  		ScriptFlows.AbstractTutorial typedVarNewObject = newObject as ScriptFlows.AbstractTutorial;
				 SetTutorial(typedVarNewObject, SetReason.ReferenceReplaced);
		    }
		}
		public override void CleanupReferences(AbstractObject previousObject)
		{
			 base.CleanupReferences(previousObject);
			 DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges); //We should never cleanup references while recording an Undo command.
		
			   // The field is cleared directly, with no undo record and no RemoveReferer call,
			   // which the assertion above expects.
			   if((_tutorial != null) && ReferenceEquals(previousObject, _tutorial))
		       {
		           _tutorial = null;
		       }
		
		}
		/// <summary>
		/// Yields the base referred objects, then the tutorial if one is set.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects
		{
		get{
		
			foreach (var a in base.ReferedObjects)
				yield return a;
			
			if (_tutorial != null) {
			yield return _tutorial;
			}
		
			}
		}
		#endregion
		}
#endregion
#region Accept

		public sealed partial class TutorialLink : AbstractLink
		{
		
		/// <summary>
		/// Two visitor families are supported: the general Visitor/RecursiveVisitor pair and the
		/// WidgetVisitor/RecursiveWidgetVisitor pair. Each dispatches to its TutorialLink overload.
		/// </summary>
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
		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
		[DebuggerNonUserCode]
		public sealed override void Accept(WidgetVisitor visitor)
		{
			visitor.Visit(this);
		}
		protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
		{
			return visitor.OnEnter(this);
		}
		protected override void  CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
		{
			visitor.OnExit(this);
		}
		[DebuggerNonUserCode]
		public override string[] CssClasses {[DebuggerNonUserCode] get {return EmptyArray<String>.Instance;}}
		}
#endregion

#region Properties

		public sealed partial class TutorialLink : AbstractLink
		{
			/// <summary>
			/// Per-instance cache holding base.Properties followed by the Tutorial descriptor. It
			/// is materialised with ToArray on first read and reused after that.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;

public override IEnumerable<PropertyDescriptor> Properties 
{
	get
	{
		if (properties == null)
		    {
				properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[]{TutorialPropertyDescriptor}).ToArray();
		    }
		return properties;
	}
}
/// <summary>
/// Exact, case-sensitive match on "Tutorial"; any other name goes to the base lookup.
/// </summary>
public override PropertyDescriptor GetPropertyByName(string name)
{
switch (name)
{
  case "Tutorial" :
    return TutorialPropertyDescriptor;
}
return base.GetPropertyByName(name);
}
		/// <summary>
		/// Base checks run first, then the Tutorial descriptor's mandatory check reports through
		/// the same addMessage callback.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
		 	base.ValidateProperties(addMessage);
			TutorialPropertyDescriptor.ValidateMandatory(this, addMessage);
		}
}
#endregion



#region Children


public sealed partial class TutorialLink : AbstractLink
{

		/// <summary>
		/// As an iterator, nothing runs until it is enumerated. For IIntermediateObject it yields
		/// the metadata collection and stops; for any other type it calls
		/// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
		if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		/// <summary>
		/// Same logic as GetCollectionsThatMayHaveChildrenOfType for direct children.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
		if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		/// <summary>
		/// Yields three collections in a fixed order: text resources, metadata, value.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
		get
		{
		yield return TextResourcesCollectionMetadata;
		yield return MetadataCollectionMetadata;
		yield return ValueCollectionMetadata;
		}
		}

}
#endregion



#region State Refresh


public sealed partial class TutorialLink : AbstractLink
{
		/// <summary>
		/// After a merge, a property update is raised for Tutorial only if the merge set it.
		/// </summary>
		protected override  void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(TutorialPropertyMetadata))
			{
				OnPropertyUpdate(TutorialPropertyMetadata);
			}
		}
}
#endregion

#region Scope
		public sealed partial class TutorialLink : AbstractLink
		{
		/// <summary>
		/// Scope lookups use the TutorialLink-specific entry and cache types.
		/// </summary>
		public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
		 return new TutorialLinkScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
		    return new TutorialLinkScopeCache(this);
		}
		}
#endregion

#region Properties
		public sealed partial class TutorialLink : AbstractLink
		{
		private static List<IPropertyDescriptor> inheritedProperties;
		/// <summary>
		/// Only imported or merged objects get CoerceValueAndKeepPrevious on Tutorial. Other
		/// refresh reasons just run the base refresh.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		
		    if( (reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
		  	{
		TutorialPropertyDescriptor.CoerceValueAndKeepPrevious(this);
		}
		}
		// Override the SpecificProperties and the PropertyCollection
		private static List<IPropertyDescriptor> specificProperties = null;
		protected override List<IPropertyDescriptor> SpecificPropertyCollection			
		{
			get 
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>{ TutorialPropertyDescriptor};
				}
				return specificProperties;
			}
		}
	
		private static List<IPropertyDescriptor> propertyCollection = null;
		protected override List<IPropertyDescriptor> PropertyCollection			
		{
			get 
			{
			    lock(typeof(TutorialLink))
				{
				    if (inheritedProperties == null)
				    {
					    // The inherited list holds AbstractLink.ValuePropertyDescriptor, so the
					    // combined list starts as [Value, Tutorial] before
					    // CustomizePropertiesOrder runs.
					    inheritedProperties = new List<IPropertyDescriptor>{TutorialWidgets.AbstractLink.ValuePropertyDescriptor};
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
	
}
#endregion

#region Merge
		public sealed partial class TutorialLink : AbstractLink
		{
		/// <summary>
		/// If SkipProperty says to skip, the property is recorded and the method returns. Otherwise
		/// the foreign tutorial is mapped to its local counterpart, a zombie counterpart is
		/// replaced by null, and the result is set with SetReason.Merge. For example, if foreign T'
		/// maps to local T and T IsZombie, the link is cleared.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
		   base.MergeRegularProperties(skippedProperties);
		   var match = (TutorialLink)Match.ForeignObject;
		    if(MergeExtensions.SkipProperty(Match, TutorialPropertyMetadata))
		     {
		         skippedProperties.Add(TutorialPropertyMetadata);
		         return;
		     }
		{
		ScriptFlows.AbstractTutorial otherVar = match.Tutorial;
		ScriptFlows.AbstractTutorial  defTutorial = otherVar != null? (ScriptFlows.AbstractTutorial)MatchTree.ForeignToLocal(otherVar) : null;
		if(defTutorial!=null && defTutorial.IsZombie)
		   defTutorial = null;
		SetTutorial(defTutorial, SetReason.Merge);
		}
		}
	
} //TutorialWidgets.TutorialLink
#endregion
#endregion

#region TutorialWidgets.AbstractContainer nested class

		public abstract partial class AbstractContainer : AbstractTopLevelWidget
		{
			/// <summary>
			/// Scope cache for containers. Owner casts the stored owner back to AbstractContainer,
			/// and AddEntries adds nothing beyond the base entries.
			/// </summary>
			protected class AbstractContainerScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
			{
				private TutorialWidgets.AbstractContainer Owner
				{
					get { return (TutorialWidgets.AbstractContainer)owner; }
				}
				public AbstractContainerScopeCache(TutorialWidgets.AbstractContainer owner) : base(owner)
				{
				}
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			/// <summary>
			/// Scope entry for containers. Owner casts OwnerObject back to AbstractContainer.
			/// </summary>
			protected class AbstractContainerScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
			{
				private TutorialWidgets.AbstractContainer Owner
				{
					get { return (TutorialWidgets.AbstractContainer)OwnerObject; }
				}
				public AbstractContainerScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.AbstractContainer owner) : base(parent, context, owner)
				{
				}
			}
		}
#endregion
	} // TutorialWidgets
} // ServiceStudio.Model
