/*
 * Defines the abstract base for a widget that places a reference web block inside a page or
 * another widget's tree. It holds a link to a source web block, the last known name of that link
 * when it is unbound, a design mode, and two child collections: plain arguments and placeholder
 * arguments. Constructors fill the collections with empty ones before anything else. State moves
 * through an undo binary stream (Serialize and the reader constructor) and through XML attributes
 * and children. Rename and replace hooks keep the source link and its recorded previous value
 * consistent with each other.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	
	using Model = ServiceStudio.Model;
	using Serialization = ServiceStudio.Serialization;
	
	using StringUtils = BridaNia.RuntimeCommon.StringUtils;
	using Enumerations = BridaNia.Model.Implementation.Enumerations;
	using IReferedByName = ServiceStudio.Model.Interfaces.IReferedByName;
	
	using BridaNia.Model.Implementation;
	
	using IObjectSignature = BridaNia.Model.UI.IWidgetSignature;
	
	public static partial class WebWidgets
	{

		#region AbstractReferenceWebBlockInstance
		public abstract partial class AbstractReferenceWebBlockInstance : WebWidgets.AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.IReferenceWebBlockInstance, IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferencePlaceholderArgument>, ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>
		{
			#region AbstractReferenceWebBlockInstance_generatedCode
			/// <summary>
			/// Returns default(DesignMode), so the default design mode is whatever enum member has
			/// the value zero.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue {
				get { return default(BridaNia.Model.Implementation.Enumerations.DesignMode); }
			}
			
			/// <summary>
			/// Fills the static getter and setter delegates declared further down so they can reach
			/// each instance's private backing fields.
			/// </summary>
			static AbstractReferenceWebBlockInstance() {
				_sourceWebBlockGetter = delegate(AbstractReferenceWebBlockInstance obj)  { return obj._sourceWebBlock; };
				_sourceWebBlockSetter = delegate(AbstractReferenceWebBlockInstance obj, ServiceStudio.Model.Interfaces.IServerWebBlock val)  { obj._sourceWebBlock = val; };
				_previousSourceWebBlockValueGetter = delegate(AbstractReferenceWebBlockInstance obj)  { return obj._previousSourceWebBlockValue; };
				_previousSourceWebBlockValueSetter = delegate(AbstractReferenceWebBlockInstance obj, PreviousValue val)  { obj._previousSourceWebBlockValue = val; };
	
				_designModeGetter = delegate(AbstractReferenceWebBlockInstance obj)  { return obj._designMode; };
				_designModeSetter = delegate(AbstractReferenceWebBlockInstance obj, BridaNia.Model.Implementation.Enumerations.DesignMode val)  { obj._designMode = val; };
	
				_argumentsGetter = delegate(AbstractReferenceWebBlockInstance obj)  { return obj._arguments; };
				_argumentsSetter = delegate(AbstractReferenceWebBlockInstance obj, ISSCollection<ReferenceArgument> val)  { obj._arguments = val; };
				_placeholderArgumentsGetter = delegate(AbstractReferenceWebBlockInstance obj)  { return obj._placeholderArguments; };
				_placeholderArgumentsSetter = delegate(AbstractReferenceWebBlockInstance obj, ISSSequence<WebWidgets.ReferencePlaceholderArgument> val)  { obj._placeholderArguments = val; };
			}
			
			/// <summary>
			/// Assigns through the DesignMode property only when the current value equals the enum
			/// default, and it writes DesignModeDefaultValue.
			/// </summary>
			private void InitializeDefaultValues() {
				if(DesignMode == default)
					 DesignMode = DesignModeDefaultValue;
			}
	
			/// <summary>
			/// Each typed parent overload casts its parent to the common IParent interface and
			/// chains to the general parent constructor, so all of them share one initialization
			/// path.
			/// </summary>
			protected AbstractReferenceWebBlockInstance(ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			protected AbstractReferenceWebBlockInstance(WebWidgets.ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)parent) {}
			/// <summary>
			/// Starts both child collections as empty, then runs the default-value setup while
			/// holding the object's write lock; the finally block releases the lock even if
			/// initialization throws.
			/// </summary>
			protected AbstractReferenceWebBlockInstance(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent)
				: base(parent)
			{
				// Child collections are never left null, so later members such as SaveChildren and
				// Serialize can read Count and enumerate them without checks.
				_arguments = Collections.EmptyCollection<ReferenceArgument>();
				_placeholderArguments = Collections.EmptySequence<WebWidgets.ReferencePlaceholderArgument>();
				EnterWriteLock();
				try {
					InitializeDefaultValues();
				} finally {
					ExitWriteLock();
				}
			}
	
			/// <summary>
			/// Key-only construction gives the collections empty values but skips
			/// InitializeDefaultValues and the write lock, leaving DesignMode at whatever the field
			/// already holds.
			/// </summary>
			protected AbstractReferenceWebBlockInstance(BridaNia.ObjectKeys.ObjectKey key)
				: base(key)
			{
				_arguments = Collections.EmptyCollection<ReferenceArgument>();
				_placeholderArguments = Collections.EmptySequence<WebWidgets.ReferencePlaceholderArgument>();
			}
			
			/// <summary>
			/// Behaves like the parent-only constructor but passes an existing object key to the
			/// base, and it also applies default values under the write lock.
			/// </summary>
			protected internal AbstractReferenceWebBlockInstance(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key)
				: base(parent, key)
			{
				_arguments = Collections.EmptyCollection<ReferenceArgument>();
				_placeholderArguments = Collections.EmptySequence<WebWidgets.ReferencePlaceholderArgument>();
				EnterWriteLock();
				try {
					InitializeDefaultValues();
				} finally {
					ExitWriteLock();
				}
			}
	
			/// <summary>
			/// Rebuilds state from an undo stream, reading the source block, previous value, design
			/// mode, arguments and placeholder arguments in the same order Serialize writes them.
			/// </summary>
			protected AbstractReferenceWebBlockInstance(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader)
			{
				_arguments = Collections.EmptyCollection<ReferenceArgument>();
				_placeholderArguments = Collections.EmptySequence<WebWidgets.ReferencePlaceholderArgument>();
				// Both collections are preset to empty before these reads, and each one read is
				// checked afterwards in case the stream yields null.
				reader.Read(out _sourceWebBlock);
				reader.Read(out _previousSourceWebBlockValue);
				reader.Read(out _designMode);
				reader.Read(out _arguments);
				// A null collection from the stream is swapped for an empty one, which preserves
				// the rule that both collections are never null.
				if (_arguments == null)
					_arguments = Collections.EmptyCollection<ReferenceArgument>();
	
				reader.Read(out _placeholderArguments);
				if (_placeholderArguments == null)
					_placeholderArguments = Collections.EmptySequence<WebWidgets.ReferencePlaceholderArgument>();
			}
	
			/// <summary>
			/// Writes base state first, then each field only when the writer's ShouldSerialize
			/// accepts that field's metadata.
			/// </summary>
			public override void Serialize(Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if(writer.ShouldSerialize(SourceWebBlockPropertyMetadata))
					writer.Write(_sourceWebBlock);
				if(writer.ShouldSerialize(PreviousSourceWebBlockValuePropertyMetadata))
					writer.Write(_previousSourceWebBlockValue);
				if(writer.ShouldSerialize(DesignModePropertyMetadata))
					writer.Write(_designMode);
				// The collections are written through the Arguments and PlaceholderArguments
				// properties rather than the raw fields.
				if(writer.ShouldSerialize(ArgumentsCollectionMetadata))
					writer.Write(Arguments);
				if(writer.ShouldSerialize(PlaceholderArgumentsCollectionMetadata))
					writer.Write(PlaceholderArguments);
			}
	
			/// <summary>
			/// Reads the source block as a reference resolved against this object, the previous
			/// value, and the design mode parsed as an enum, each keyed by its metadata.
			/// </summary>
			public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_sourceWebBlock = loader.LoadReference<ServiceStudio.Model.Interfaces.IServerWebBlock>(this, SourceWebBlockPropertyMetadata);
				_previousSourceWebBlockValue = loader.GetPreviousValue(PreviousSourceWebBlockValuePropertyMetadata);
				_designMode = loader.GetEnum<Enumerations.DesignMode>(DesignModePropertyMetadata);
			}
	
			/// <summary>
			/// Saves the source reference together with the previous-value metadata, so the saver
			/// can record both the bound object and the name it was bound by.
			/// </summary>
			public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				// A null source is passed as a null object, so saving an unbound reference still
				// goes through SaveReference.
				if (saver.ShouldSave(this, SourceWebBlockPropertyMetadata))
					saver.SaveReference(this, SourceWebBlockPropertyMetadata, PreviousSourceWebBlockValuePropertyMetadata, _sourceWebBlock != null ? _sourceWebBlock.AsAbstractObject : null);
				// Writes the previous value as a standalone attribute only while the link is
				// unbound, meaning a previous value exists and the source is null. A bound link
				// therefore never emits this attribute.
				if (saver.ShouldSave(this, PreviousSourceWebBlockValuePropertyMetadata) && _previousSourceWebBlockValue != null && _sourceWebBlock == null)
					saver.AddAttribute(PreviousSourceWebBlockValuePropertyMetadata, _previousSourceWebBlockValue);
				if (saver.ShouldSave(this, DesignModePropertyMetadata))
					saver.AddAttribute(DesignModePropertyMetadata, _designMode);
			}
	
			/// <summary>
			/// Loads child elements for each collection the loader accepts, using the collection
			/// index from its metadata.
			/// </summary>
			protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(ArgumentsCollectionMetadata))
					loader.LoadChildren(this, ArgumentsCollectionMetadata.CollectionIndex);
				if (loader.ShouldLoad(PlaceholderArgumentsCollectionMetadata))
					loader.LoadChildren(this, PlaceholderArgumentsCollectionMetadata.CollectionIndex);
			}
	
			public override void SaveChildren(Serialization.IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				// Arguments are saved sorted by ParameterName, so the saved order follows
				// parameter names instead of collection order. Placeholder arguments keep their
				// sequence order.
				if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
					saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.ParameterName), Arguments.Count);
				if (saver.ShouldSave(this, PlaceholderArgumentsCollectionMetadata))
					saver.SaveChildren(this, PlaceholderArgumentsCollectionMetadata, PlaceholderArguments, PlaceholderArguments.Count);
			}
			
	
			/// <summary>
			/// When the object being replaced is the current source block, the link is rebound
			/// through SetSourceWebBlock with the ReferenceReplaced reason.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
				base.ReplaceReferences(previousObject, newObject);
				if (_sourceWebBlock != null && previousObject == _sourceWebBlock.AsAbstractObject) {
					// If the new object is not an IServerWebBlock, the as-cast gives null and the
					// source is set to null.
					var val = newObject as ServiceStudio.Model.Interfaces.IServerWebBlock;
					SetSourceWebBlock(val, SetReason.ReferenceReplaced);
				}
			}
	
			/// <summary>
			/// Drops the source link without going through the setter, so no update logic runs for
			/// this change.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				// Asserts that the owning espace is not tracking changes while this runs.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
				if (_sourceWebBlock != null && previousObject == _sourceWebBlock.AsAbstractObject)
					_sourceWebBlock = null;
			}
	
			/// <summary>
			/// Yields every object the base refers to, then the source block's abstract object if
			/// one is set.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects {
				get {
					foreach (var referedObject in base.ReferedObjects) yield return referedObject;
					if (_sourceWebBlock != null) yield return _sourceWebBlock.AsAbstractObject;
				}
			}
			
			/// <summary>
			/// New placeholder arguments are created with this instance as their parent.
			/// </summary>
			ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.CreateNewArgument() {
				return new WebWidgets.ReferencePlaceholderArgument(this);
			}
			
			/// <summary>
			/// Returns null as the saved state because this type keeps no state across argument
			/// synchronization.
			/// </summary>
			object ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.OnBeforeSynchronizeArguments()
			{
				return null;
			}
	
			/// <summary>
			/// Intentionally empty: there is no state to restore after synchronization.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
			{
			}
	
			/// <summary>
			/// Exposes the placeholder arguments to the synchronization logic as generic arguments.
			/// </summary>
			IEnumerable<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.Arguments
			{
				get { return PlaceholderArguments.Cast<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>>(); }
			}
	
			ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.ParametersProvider
			{
				// The source block acts as the parameters provider, and the direct cast of a null
				// source yields a null provider.
				get { return (ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>)SourceWebBlock; }
			}
	
			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.ParametersProviderPropertyDescriptor
			{
				get { return SourceWebBlockPropertyDescriptor; }
			}
	
			PreviousValue ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.PreviousParametersProviderValue {
				get { return this.PreviousSourceWebBlockValue; }
			}
	
			/// <summary>
			/// The explicit interface member forwards to the virtual Rebind so subclasses can
			/// override it.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
				return Rebind(renamedObj);
			}
			
			/// <summary>
			/// Returns true unless the rename concerns this link and the rebind is refused. Renames
			/// of objects whose name differs from the recorded previous name leave the link
			/// untouched and still report true.
			/// </summary>
			protected virtual bool Rebind(IReferedByName renamedObj) {
				bool result = true;
				string newReferenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				string newName = renamedObj.AsAbstractObject.Name;
				// Names are compared ignoring case. For example, a previous name of Header matches
				// an object renamed to header.
				if (PreviousSourceWebBlockValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousSourceWebBlockValue.PreviousName)) {
					var server = renamedObj as ServiceStudio.Model.Interfaces.IServerWebBlock;
					// A matching name on an object that is not a server web block is reported as a
					// failed rebind.
					if (server == null)
						result = false;
					else if (StringUtils.EqualsIgnoreCase(newReferenceName, PreviousSourceWebBlockValue.PreviousNameUsedInReference) && SourceWebBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(SourceWebBlockPropertyDescriptor, renamedObj)) {
						// The rebind succeeds only if the reference name also matches
						// PreviousNameUsedInReference and both validity checks accept the object.
						// The link is then bound and the previous value is cleared, so the link no
						// longer counts as unbound.
						SourceWebBlock = server;
						PreviousSourceWebBlockValue = null;
					} else
						result = false;
				}
				// Also true when there is no previous value at all, since an already bound link
				// needs no rebind.
				return result;
			}
	
			IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
				get { return UnboundReferencesNames; }
			}
			
			/// <summary>
			/// Yields at most one name: the recorded previous name while the link is unbound.
			/// </summary>
			protected virtual IEnumerable<string> UnboundReferencesNames	{
				get {
					if (PreviousSourceWebBlockValue != null) yield return PreviousSourceWebBlockValue.PreviousName;
				}
			}
			
			#region IHTML
			/// <summary>
			/// The instance renders as a div element.
			/// </summary>
			[DebuggerNonUserCode]
			public string HtmlTag { get { return "div"; } }
	
			/// <summary>
			/// This base adds no CSS properties; subclasses may override it to contribute some.
			/// </summary>
			public virtual void GetCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary) {}
	
			public virtual  void GetInheritedCssPropertiesFromWidgetProperties(Model.HtmlModel.CssPropertyDictionary dictionary) {}
			#endregion
	
			/// <summary>
			/// Only changes to the placeholder arguments collection raise
			/// OnWidgetCollectionUpdated; changes to plain arguments are passed only to the base.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if (collection == PlaceholderArgumentsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}
			
			/// <summary>
			/// After a merge, raises a property update for each of this class's three properties
			/// that the wasSet predicate reports as set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				
				
				
				if (wasSet(SourceWebBlockPropertyMetadata)) {
					OnPropertyUpdate(SourceWebBlockPropertyMetadata);
				}
				if (wasSet(PreviousSourceWebBlockValuePropertyMetadata)) {
					OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
				}
				if (wasSet(DesignModePropertyMetadata)) {
					OnPropertyUpdate(DesignModePropertyMetadata);
				}
			}
			
			/// <summary>
			/// Per-property metadata used as the key in serialization, save, load and update calls
			/// throughout the class.
			/// </summary>
			public static PropertyMetadata SourceWebBlockPropertyMetadata = new PropertyMetadata("SourceWebBlock", "SourceWebBlock", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false, null);
			public static PropertyMetadata PreviousSourceWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousSourceWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			public static PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Binds the source property to its accessors and to the previous-value accessors, so
			/// the descriptor can read and write both sides of a by-name reference.
			/// </summary>
			public static  ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<WebWidgets.AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlock> SourceWebBlockPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlock>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferenceWebBlock, "SourceWebBlock", "Source Web Block", null, null, false, false, false, true, false, false, false, (obj) => null, null), (o) => ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.SourceWebBlockPropertyMetadata, (obj) => obj.SourceWebBlock, (obj, val) => obj.SourceWebBlock = val, (obj) => obj.PreviousSourceWebBlockValue, (obj, val) => obj.PreviousSourceWebBlockValue = val);
			/// <summary>
			/// Static field initializers run in textual order, so this line relies on
			/// SourceWebBlockPropertyDescriptor above already being built. Moving it below this
			/// line would pass null.
			/// </summary>
			public static  ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance> PreviousSourceWebBlockValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CrossReference, "PreviousSourceWebBlockValue", "PreviousSourceWebBlockValue", null, null, true, false, false, false, false, false, false, (obj) => null, null), (o) => ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PreviousSourceWebBlockValuePropertyMetadata, (obj) => obj.PreviousSourceWebBlockValue, SourceWebBlockPropertyDescriptor);
			/// <summary>
			/// The descriptor's default value is taken from the instance's DesignModeDefaultValue.
			/// </summary>
			public static  ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DesignMode, "DesignMode", "Design Mode", null, null, false, false, false, false, false, false, false, (obj) => ((AbstractReferenceWebBlockInstance) obj).DesignModeDefaultValue, null), (o) => ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.DesignModePropertyMetadata, (obj) => obj.DesignMode, (obj, val) => obj.DesignMode = val);
	
			/// <summary>
			/// The static constructor assigns these delegates; each one reads or writes a private
			/// instance field.
			/// </summary>
			private static Func<AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlock> _sourceWebBlockGetter;
			private static Action<AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlock> _sourceWebBlockSetter;
			private static Func<AbstractReferenceWebBlockInstance, PreviousValue> _previousSourceWebBlockValueGetter;
			private static Action<AbstractReferenceWebBlockInstance, PreviousValue> _previousSourceWebBlockValueSetter;
			private static Func<AbstractReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter;
			private static Action<AbstractReferenceWebBlockInstance, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter;
	
			/// <summary>
			/// Metadata for the plain argument collection, tied to the ReferenceArgument kind.
			/// </summary>
			public static CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, null, false, false, false, false, false, false, false, null, "All", false, typeof(ReferenceArgument.Kind), false, false, false, false, false, false, false, false, false, false);
			public static CollectionMetadata PlaceholderArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.PlaceholderArguments, null, false, false, true, false, false, false, false, null, "All", false, typeof(WebWidgets.ReferencePlaceholderArgument.Kind), false, false, false, false, false, true, false, false, false, false);
			/// <summary>
			/// Collection accessor delegates, also filled by the static constructor.
			/// </summary>
			private static Func<AbstractReferenceWebBlockInstance, ISSCollection<ReferenceArgument>> _argumentsGetter;
			private static Action<AbstractReferenceWebBlockInstance, ISSCollection<ReferenceArgument>> _argumentsSetter;
			private static Func<AbstractReferenceWebBlockInstance, ISSSequence<WebWidgets.ReferencePlaceholderArgument>> _placeholderArgumentsGetter;
			private static Action<AbstractReferenceWebBlockInstance, ISSSequence<WebWidgets.ReferencePlaceholderArgument>> _placeholderArgumentsSetter;
	
			/// <summary>
			/// Every placeholder argument child maps to the same collection metadata, whatever the
			/// child is.
			/// </summary>
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferencePlaceholderArgument>.GetChildCollectionMetadata(WebWidgets.ReferencePlaceholderArgument child) {
				return PlaceholderArgumentsCollectionMetadata;
			}
	
			/// <summary>
			/// Returns the placeholder argument sequence for any child passed in.
			/// </summary>
			ISSCollection<WebWidgets.ReferencePlaceholderArgument> ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferencePlaceholderArgument>.GetChildCollection(WebWidgets.ReferencePlaceholderArgument child) {
				return PlaceholderArguments;
			}
	
			/// <summary>
			/// Maps a child kind to its collection: ReferenceArgument to Arguments,
			/// ReferencePlaceholderArgument to PlaceholderArguments, and any other kind to the base
			/// class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind == ReferenceArgument.Kind.Instance)
					return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
				if (kind == WebWidgets.ReferencePlaceholderArgument.Kind.Instance)
					return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion

		}
		#endregion
		
	}
}
