/*
 * Holds the static metadata and construction logic for a pointer that records a drag source and a
 * drop target. Each endpoint is made of expression-valued slots plus a PointerLocation enum. The
 * static constructor builds raw field accessors, one PropertyMetadata per stored field,
 * CollectionMetadata for the nine expression slots, and one descriptor per property, with
 * descriptors reusing the metadata built earlier. The public constructors take the write lock,
 * fill the enum defaults and call OnAfterInit. The undo deserializer constructor and Serialize
 * move the eleven fields in one fixed order, after the base class has handled its own data.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public sealed partial class DragDropPointer : global::ServiceStudio.Model.ScriptNodes.AbstractPointer
		{
			/// <summary>
			/// Static accessor delegates that read a backing field directly, without going through
			/// the public property, so nothing the property does on access runs through them.
			/// </summary>
			private static readonly System.Func<DragDropPointer, PointerLocation> _dragSourceLocationGetter;
			private static readonly System.Func<DragDropPointer, PointerLocation> _dropTargetLocationGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dragSourceTargetGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dragSourceTextPositionGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dragSourceCustomObjectKindNameGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dragSourceFolderNameGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dropTargetTargetGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dropTargetTextPositionGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dropTargetFolderNameGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dropTargetXGetter;
			private static readonly System.Func<DragDropPointer, AbstractExpression> _dropTargetYGetter;
			/// <summary>
			/// Setter counterparts of the getters above; each one assigns the backing field
			/// directly, so any logic in the public property setter is skipped.
			/// </summary>
			private static readonly System.Action<DragDropPointer, PointerLocation> _dragSourceLocationSetter;
			private static readonly System.Action<DragDropPointer, PointerLocation> _dropTargetLocationSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dragSourceTargetSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dragSourceTextPositionSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dragSourceCustomObjectKindNameSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dragSourceFolderNameSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dropTargetTargetSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dropTargetTextPositionSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dropTargetFolderNameSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dropTargetXSetter;
			private static readonly System.Action<DragDropPointer, AbstractExpression> _dropTargetYSetter;
			/// <summary>
			/// One PropertyMetadata per stored field. That makes eleven, and they are built with
			/// identical flags that differ only in the name string. Serialize passes each one to
			/// ShouldSerialize to decide whether its field is written.
			/// </summary>
			public static readonly PropertyMetadata DragSourceTargetPropertyMetadata;
			public static readonly PropertyMetadata DragSourceLocationPropertyMetadata;
			public static readonly PropertyMetadata DragSourceTextPositionPropertyMetadata;
			public static readonly PropertyMetadata DragSourceCustomObjectKindNamePropertyMetadata;
			public static readonly PropertyMetadata DragSourceFolderNamePropertyMetadata;
			public static readonly PropertyMetadata DropTargetTargetPropertyMetadata;
			public static readonly PropertyMetadata DropTargetLocationPropertyMetadata;
			public static readonly PropertyMetadata DropTargetTextPositionPropertyMetadata;
			public static readonly PropertyMetadata DropTargetFolderNamePropertyMetadata;
			public static readonly PropertyMetadata DropTargetXPropertyMetadata;
			public static readonly PropertyMetadata DropTargetYPropertyMetadata;
			/// <summary>
			/// CollectionMetadata exists only for the nine expression-valued slots, each keyed by
			/// its CollectionIndex with typeof(AbstractExpressionKind) as the element kind. The two
			/// PointerLocation properties are plain enums and have no collection entry.
			/// </summary>
			public static readonly CollectionMetadata DragSourceTargetCollectionMetadata;
			public static readonly CollectionMetadata DragSourceTextPositionCollectionMetadata;
			public static readonly CollectionMetadata DragSourceCustomObjectKindNameCollectionMetadata;
			public static readonly CollectionMetadata DragSourceFolderNameCollectionMetadata;
			public static readonly CollectionMetadata DropTargetTargetCollectionMetadata;
			public static readonly CollectionMetadata DropTargetTextPositionCollectionMetadata;
			public static readonly CollectionMetadata DropTargetFolderNameCollectionMetadata;
			public static readonly CollectionMetadata DropTargetXCollectionMetadata;
			public static readonly CollectionMetadata DropTargetYCollectionMetadata;
			/// <summary>
			/// Editor-facing descriptors. Expression slots use ExpressionPropertyDescriptor, which
			/// is given a getter and its collection index. The two location enums use
			/// EnumPropertyDescriptor, which is also given a setter that goes through the public
			/// property.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DragSourceTargetPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<DragDropPointer, PointerLocation> DragSourceLocationPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DragSourceTextPositionPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DragSourceCustomObjectKindNamePropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DragSourceFolderNamePropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DropTargetTargetPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<DragDropPointer, PointerLocation> DropTargetLocationPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DropTargetTextPositionPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DropTargetFolderNamePropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DropTargetXPropertyDescriptor;
			public static readonly ExpressionPropertyDescriptor<DragDropPointer> DropTargetYPropertyDescriptor;
			/// <summary>
			/// Runs once per type before first use, and the order of its steps matters: every
			/// metadata field must be assigned before any descriptor is built. Each descriptor
			/// receives its metadata as a direct constructor argument, so moving a descriptor above
			/// its metadata would pass null for that argument.
			/// </summary>
			static DragDropPointer()
			{
				// The enum accessors are created first, then the metadata, then the expression
				// accessors. Lambdas capture no metadata, so only the metadata-before-descriptor
				// order is load-bearing.
				_dragSourceLocationGetter = (DragDropPointer obj) => obj._dragSourceLocation;
				_dragSourceLocationSetter = (DragDropPointer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => { obj._dragSourceLocation = val; };
				_dropTargetLocationGetter = (DragDropPointer obj) => obj._dropTargetLocation;
				_dropTargetLocationSetter = (DragDropPointer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => { obj._dropTargetLocation = val; };
				
				// Arguments are the property name, a null, false, string.Empty, true, thirteen
				// false flags and a trailing null. Every metadata line below repeats this exact
				// pattern, so a property that needs different behaviour must change its own call
				// rather than a shared value.
				DragSourceTargetPropertyMetadata = new PropertyMetadata("DragSourceTarget", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DragSourceLocationPropertyMetadata = new PropertyMetadata("DragSourceLocation", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DragSourceTextPositionPropertyMetadata = new PropertyMetadata("DragSourceTextPosition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DragSourceCustomObjectKindNamePropertyMetadata = new PropertyMetadata("DragSourceCustomObjectKindName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DragSourceFolderNamePropertyMetadata = new PropertyMetadata("DragSourceFolderName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetTargetPropertyMetadata = new PropertyMetadata("DropTargetTarget", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetLocationPropertyMetadata = new PropertyMetadata("DropTargetLocation", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetTextPositionPropertyMetadata = new PropertyMetadata("DropTargetTextPosition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetFolderNamePropertyMetadata = new PropertyMetadata("DropTargetFolderName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetXPropertyMetadata = new PropertyMetadata("DropTargetX", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				DropTargetYPropertyMetadata = new PropertyMetadata("DropTargetY", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				
				// Same direct field access as the location accessors, applied to the nine
				// AbstractExpression slots. The value is stored or returned as the same object
				// reference, with no cloning here.
				_dragSourceTargetGetter = (DragDropPointer obj) => obj._dragSourceTarget;
				_dragSourceTargetSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dragSourceTarget = val; };
				_dragSourceTextPositionGetter = (DragDropPointer obj) => obj._dragSourceTextPosition;
				_dragSourceTextPositionSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dragSourceTextPosition = val; };
				_dragSourceCustomObjectKindNameGetter = (DragDropPointer obj) => obj._dragSourceCustomObjectKindName;
				_dragSourceCustomObjectKindNameSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dragSourceCustomObjectKindName = val; };
				_dragSourceFolderNameGetter = (DragDropPointer obj) => obj._dragSourceFolderName;
				_dragSourceFolderNameSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dragSourceFolderName = val; };
				_dropTargetTargetGetter = (DragDropPointer obj) => obj._dropTargetTarget;
				_dropTargetTargetSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dropTargetTarget = val; };
				_dropTargetTextPositionGetter = (DragDropPointer obj) => obj._dropTargetTextPosition;
				_dropTargetTextPositionSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dropTargetTextPosition = val; };
				_dropTargetFolderNameGetter = (DragDropPointer obj) => obj._dropTargetFolderName;
				_dropTargetFolderNameSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dropTargetFolderName = val; };
				_dropTargetXGetter = (DragDropPointer obj) => obj._dropTargetX;
				_dropTargetXSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dropTargetX = val; };
				_dropTargetYGetter = (DragDropPointer obj) => obj._dropTargetY;
				_dropTargetYSetter = (DragDropPointer obj, ServiceStudio.Expressions.AbstractExpression val) => { obj._dropTargetY = val; };
				
				// The CollectionIndex member ties this metadata to the same slot that the matching
				// descriptor below passes as its collection index. The two must name the same
				// index for the editor and the collection to agree.
				DragSourceTargetCollectionMetadata = new CollectionMetadata(CollectionIndex.DragSourceTarget, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DragSourceTextPositionCollectionMetadata = new CollectionMetadata(CollectionIndex.DragSourceTextPosition, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DragSourceCustomObjectKindNameCollectionMetadata = new CollectionMetadata(CollectionIndex.DragSourceCustomObjectKindName, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DragSourceFolderNameCollectionMetadata = new CollectionMetadata(CollectionIndex.DragSourceFolderName, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DropTargetTargetCollectionMetadata = new CollectionMetadata(CollectionIndex.DropTargetTarget, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DropTargetTextPositionCollectionMetadata = new CollectionMetadata(CollectionIndex.DropTargetTextPosition, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DropTargetFolderNameCollectionMetadata = new CollectionMetadata(CollectionIndex.DropTargetFolderName, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DropTargetXCollectionMetadata = new CollectionMetadata(CollectionIndex.DropTargetX, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				
				DropTargetYCollectionMetadata = new CollectionMetadata(CollectionIndex.DropTargetY, null, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				// The PropertyDescriptorInfo gives the type Expression, the internal name, the
				// display label "Target", an icon path and the group "Drag Source". Its
				// default-value lambda always returns null for expression slots. Only the two
				// Target descriptors carry an icon; the others pass null.
				DragSourceTargetPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DragSourceTarget", "Target", "ServiceStudio.Framework/Images/Expression.ico", "Drag Source", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DragSourceTargetPropertyMetadata,
					    obj => obj.DragSourceTarget,
					    null,
					    null,
					    CollectionIndex.DragSourceTarget,
					    DragSourceTargetPropertyMetadata,
					    false
					);
				// Unlike the expression descriptors, this one gets a setter lambda that assigns
				// through the public DragSourceLocation property. Its default-value lambda casts
				// the IObject back to DragDropPointer and boxes DragSourceLocationDefaultValue, so
				// it throws if given another object type.
				DragSourceLocationPropertyDescriptor = 
					new EnumPropertyDescriptor<DragDropPointer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "DragSourceLocation", "Location", null, "Drag Source", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => (object) ((DragDropPointer)obj).DragSourceLocationDefaultValue, null),
					    obj => DragSourceLocationPropertyMetadata,
					    obj => obj.DragSourceLocation,
					    (obj, val) => {obj.DragSourceLocation = val;}
					);
				DragSourceTextPositionPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DragSourceTextPosition", "Text Position", null, "Drag Source", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DragSourceTextPositionPropertyMetadata,
					    obj => obj.DragSourceTextPosition,
					    null,
					    null,
					    CollectionIndex.DragSourceTextPosition,
					    DragSourceTextPositionPropertyMetadata,
					    false
					);
				// This is the only descriptor built with a null group, so it is not placed under
				// "Drag Source" even though its name starts with DragSource. The remaining
				// arguments follow the same pattern as the other expression descriptors.
				DragSourceCustomObjectKindNamePropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DragSourceCustomObjectKindName", "Custom Object Kind", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DragSourceCustomObjectKindNamePropertyMetadata,
					    obj => obj.DragSourceCustomObjectKindName,
					    null,
					    null,
					    CollectionIndex.DragSourceCustomObjectKindName,
					    DragSourceCustomObjectKindNamePropertyMetadata,
					    false
					);
				DragSourceFolderNamePropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DragSourceFolderName", "Folder Name", null, "Drag Source", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DragSourceFolderNamePropertyMetadata,
					    obj => obj.DragSourceFolderName,
					    null,
					    null,
					    CollectionIndex.DragSourceFolderName,
					    DragSourceFolderNamePropertyMetadata,
					    false
					);
				// Mirrors DragSourceTargetPropertyDescriptor for the drop side: same icon and
				// label, but the group is "Drop Target" and it uses the DropTarget collection
				// index and metadata.
				DropTargetTargetPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DropTargetTarget", "Target", "ServiceStudio.Framework/Images/Expression.ico", "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DropTargetTargetPropertyMetadata,
					    obj => obj.DropTargetTarget,
					    null,
					    null,
					    CollectionIndex.DropTargetTarget,
					    DropTargetTargetPropertyMetadata,
					    false
					);
				// Drop-side counterpart of the drag location descriptor. The default comes from
				// DropTargetLocationDefaultValue and the setter goes through the public
				// DropTargetLocation property.
				DropTargetLocationPropertyDescriptor = 
					new EnumPropertyDescriptor<DragDropPointer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "DropTargetLocation", "Location", null, "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => (object) ((DragDropPointer)obj).DropTargetLocationDefaultValue, null),
					    obj => DropTargetLocationPropertyMetadata,
					    obj => obj.DropTargetLocation,
					    (obj, val) => {obj.DropTargetLocation = val;}
					);
				DropTargetTextPositionPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DropTargetTextPosition", "Text Position", null, "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DropTargetTextPositionPropertyMetadata,
					    obj => obj.DropTargetTextPosition,
					    null,
					    null,
					    CollectionIndex.DropTargetTextPosition,
					    DropTargetTextPositionPropertyMetadata,
					    false
					);
				DropTargetFolderNamePropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DropTargetFolderName", "Folder Name", null, "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DropTargetFolderNamePropertyMetadata,
					    obj => obj.DropTargetFolderName,
					    null,
					    null,
					    CollectionIndex.DropTargetFolderName,
					    DropTargetFolderNamePropertyMetadata,
					    false
					);
				// X and Y are stored as expressions, not numbers, so their descriptors follow the
				// expression pattern with a null default value, and they differ only in name,
				// label and index.
				DropTargetXPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DropTargetX", "X", null, "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DropTargetXPropertyMetadata,
					    obj => obj.DropTargetX,
					    null,
					    null,
					    CollectionIndex.DropTargetX,
					    DropTargetXPropertyMetadata,
					    false
					);
				DropTargetYPropertyDescriptor = 
					new ExpressionPropertyDescriptor<DragDropPointer>(
					    new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "DropTargetY", "Y", null, "Drop Target", false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), 
					    obj => DropTargetYPropertyMetadata,
					    obj => obj.DropTargetY,
					    null,
					    null,
					    CollectionIndex.DropTargetY,
					    DropTargetYPropertyMetadata,
					    false
					);
			}

			/// <summary>
			/// Replaces an unset enum with its declared default. A freshly constructed object has
			/// both location fields at 0, the C# default for an enum, so both get overwritten. Any
			/// location whose underlying value is 0 is treated as unset here, whatever that value
			/// names.
			/// </summary>
			private void InitializeDefaultValues()
			{
				// Assigns through the public property, not the raw field, so whatever the property
				// setter does also runs during construction. For example, a new pointer with
				// _dragSourceLocation == 0 ends up with DragSourceLocationDefaultValue.
				if (DragSourceLocation == (BridaNia.Model.Implementation.Enumerations.PointerLocation)0) DragSourceLocation = DragSourceLocationDefaultValue;
				if (DropTargetLocation == (BridaNia.Model.Implementation.Enumerations.PointerLocation)0) DropTargetLocation = DropTargetLocationDefaultValue;
			}

			/// <summary>
			/// The three typed-parent overloads cast to IParent&lt;AbstractNode&gt; and forward to
			/// the general constructor, so every parent kind goes through the same locked
			/// initialization.
			/// </summary>
			public DragDropPointer(global::ServiceStudio.Model.AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }
			public DragDropPointer(global::ServiceStudio.Model.AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }
			public DragDropPointer(global::ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) { }
			/// <summary>
			/// Builds a new pointer under a parent and fills defaults. Initialization runs inside
			/// the write lock so that no other holder of the lock sees the object between default
			/// filling and OnAfterInit.
			/// </summary>
			public DragDropPointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent)
			{
				// The lock is taken after base(parent) has finished, so the base constructor's own
				// work happens outside this lock.
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					// Released in finally, so an exception from InitializeDefaultValues or
					// OnAfterInit still frees the lock before propagating.
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only constructor that does nothing beyond the base call. It skips the lock,
			/// InitializeDefaultValues and OnAfterInit, so the location enums stay at 0 until
			/// something assigns them.
			/// </summary>
			private DragDropPointer(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

			/// <summary>
			/// Same steps as the parent-only constructor, but passes an existing ObjectKey to the
			/// base. The enum defaults and OnAfterInit still run under the write lock.
			/// </summary>
			[ModelAPIConstructor]
			internal DragDropPointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
			{
				EnterWriteLock();
				try
				{
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Restores state for undo by reading raw fields straight into the backing storage. No
			/// lock is taken, no property setter runs, and InitializeDefaultValues is not called,
			/// so a stored 0 location is kept rather than replaced by a default.
			/// </summary>
			public DragDropPointer(IUndoDeserializer reader) : base(reader)
			{
				// The read order must match the write order in Serialize: drag target, location,
				// text position, custom object kind, folder, then drop target, location, text
				// position, folder, X and Y. Inserting a field in one list and not the other
				// shifts every later read.
				reader.Read(out _dragSourceTarget);
				reader.Read(out _dragSourceLocation);
				reader.Read(out _dragSourceTextPosition);
				reader.Read(out _dragSourceCustomObjectKindName);
				reader.Read(out _dragSourceFolderName);
				reader.Read(out _dropTargetTarget);
				reader.Read(out _dropTargetLocation);
				reader.Read(out _dropTargetTextPosition);
				reader.Read(out _dropTargetFolderName);
				reader.Read(out _dropTargetX);
				reader.Read(out _dropTargetY);
			}

			/// <summary>
			/// Writes the base state first, then each of the eleven fields in the order the undo
			/// constructor reads them. Each field is written only when the writer reports that its
			/// metadata should be serialized.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				// Base data goes first because the reading constructor calls base(reader) before
				// reading any field of this class.
				base.Serialize(writer);
				// ShouldSerialize takes the field's PropertyMetadata, so the writer decides per
				// property; a skipped property produces no output for that field at all.
				if (writer.ShouldSerialize(DragSourceTargetPropertyMetadata)) writer.Write(_dragSourceTarget);
				if (writer.ShouldSerialize(DragSourceLocationPropertyMetadata)) writer.Write(_dragSourceLocation);
				if (writer.ShouldSerialize(DragSourceTextPositionPropertyMetadata)) writer.Write(_dragSourceTextPosition);
				if (writer.ShouldSerialize(DragSourceCustomObjectKindNamePropertyMetadata)) writer.Write(_dragSourceCustomObjectKindName);
				if (writer.ShouldSerialize(DragSourceFolderNamePropertyMetadata)) writer.Write(_dragSourceFolderName);
				if (writer.ShouldSerialize(DropTargetTargetPropertyMetadata)) writer.Write(_dropTargetTarget);
				// Location fields are written as the raw enum value from the backing field, not
				// through the property getter, matching how the reader restores them directly into
				// the field.
				if (writer.ShouldSerialize(DropTargetLocationPropertyMetadata)) writer.Write(_dropTargetLocation);
				if (writer.ShouldSerialize(DropTargetTextPositionPropertyMetadata)) writer.Write(_dropTargetTextPosition);
				if (writer.ShouldSerialize(DropTargetFolderNamePropertyMetadata)) writer.Write(_dropTargetFolderName);
				if (writer.ShouldSerialize(DropTargetXPropertyMetadata)) writer.Write(_dropTargetX);
				// The last write, matching the last read of _dropTargetY in the undo constructor.
				// A new field must be added at the same position in both methods.
				if (writer.ShouldSerialize(DropTargetYPropertyMetadata)) writer.Write(_dropTargetY);
			}
		}
	}
}
