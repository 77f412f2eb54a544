/*
 * Defines the model node for queuing an interactive SMS: a named node holding an MSISDN text
 * expression, a by-name reference to an InteractiveSMS node with a fallback previous value, two
 * custom-name fields, and child collections of Argument and metadata objects. Static metadata and
 * property descriptors identify each property to the serializers, loaders and property editors.
 * The IParent implementations and expression overrides route child additions and removals into the
 * right field and raise collection-update notifications. Construction takes the write lock to set
 * the name, and undo data is read back in the same field order that Serialize writes it. XML
 * loading splits MSISDN between an attribute path and a child-element path.
 */
using System;
using System.Collections.Generic;
using C5;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		/// <summary>
		/// This node represents QueueInteractiveSMS.
		/// </summary>
		public sealed partial class QueueInteractiveSMS : AbstractNode, IBreakpointable, IParent<Argument>, IParent<AbstractMetadata>
		{
			// Properties
			private string _name;
			/// <summary>
			/// Fallback value paired with the InteractiveSMS reference; it is saved as its own
			/// attribute only while the reference itself is null.
			/// </summary>
			private PreviousValue _previousInteractiveSMSValue;
			private string _customName;
			private bool _customNameIsSuffix;

			// CSComponents
			private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();

			/// <summary>
			/// Static getter and setter pairs read and write the backing fields directly, without
			/// going through the public properties; the InteractiveSMS descriptor below, by
			/// contrast, assigns through the InteractiveSMS property.
			/// </summary>
			private static readonly Func<QueueInteractiveSMS, string> _nameGetter =
				(QueueInteractiveSMS obj) => obj._name;

			private static readonly Action<QueueInteractiveSMS, string> _nameSetter =
				(QueueInteractiveSMS obj, string val) => { obj._name = val; };

			private static readonly Func<QueueInteractiveSMS, Expressions.AbstractExpression> _msisdnGetter =
				(QueueInteractiveSMS obj) => obj._msisdn;

			private static readonly Action<QueueInteractiveSMS, Expressions.AbstractExpression> _msisdnSetter =
				(QueueInteractiveSMS obj, Expressions.AbstractExpression val) => { obj._msisdn = val; };

			private static readonly Func<QueueInteractiveSMS, Nodes.InteractiveSMS> _interactiveSMSGetter =
				(QueueInteractiveSMS obj) => obj._interactiveSMS;

			private static readonly Action<QueueInteractiveSMS, Nodes.InteractiveSMS> _interactiveSMSSetter =
				(QueueInteractiveSMS obj, Nodes.InteractiveSMS val) => { obj._interactiveSMS = val; };

			private static readonly Func<QueueInteractiveSMS, PreviousValue> _previousInteractiveSMSValueGetter =
				(QueueInteractiveSMS obj) => obj._previousInteractiveSMSValue;

			private static readonly Action<QueueInteractiveSMS, PreviousValue> _previousInteractiveSMSValueSetter =
				(QueueInteractiveSMS obj, PreviousValue val) => { obj._previousInteractiveSMSValue = val; };

			private static readonly Func<QueueInteractiveSMS, string> _customNameGetter =
				(QueueInteractiveSMS obj) => obj._customName;

			private static readonly Action<QueueInteractiveSMS, string> _customNameSetter =
				(QueueInteractiveSMS obj, string val) => { obj._customName = val; };

			private static readonly Func<QueueInteractiveSMS, bool> _customNameIsSuffixGetter =
				(QueueInteractiveSMS obj) => obj._customNameIsSuffix;

			private static readonly Action<QueueInteractiveSMS, bool> _customNameIsSuffixSetter =
				(QueueInteractiveSMS obj, bool val) => { obj._customNameIsSuffix = val; };

			private static readonly Func<QueueInteractiveSMS, ISSCollection<Argument>> _argumentsGetter =
				(QueueInteractiveSMS obj) => obj._arguments;

			private static readonly Action<QueueInteractiveSMS, ISSCollection<Argument>> _argumentsSetter =
				(QueueInteractiveSMS obj, ISSCollection<Argument> val) => { obj._arguments = val; };

			private static readonly Func<QueueInteractiveSMS, ISSSequence<AbstractMetadata>> _metadataGetter =
				(QueueInteractiveSMS obj) => obj._metadata;

			private static readonly Action<QueueInteractiveSMS, ISSSequence<AbstractMetadata>> _metadataSetter =
				(QueueInteractiveSMS obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };

			/// <summary>
			/// Metadata objects serve as keys: Serialize, SavePropertyAttributes and the loaders
			/// pass them to ShouldSerialize, ShouldSave and the Get methods to decide whether, and
			/// under which name, a property is stored.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata =
				new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);

			public static readonly PropertyMetadata MSISDNPropertyMetadata =
				new PropertyMetadata("MSISDN", "MSISDN", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

			/// <summary>
			/// Unlike the other property metadata here, this one supplies a delegate returning the
			/// InteractiveSMS node kind instead of null.
			/// </summary>
			public static readonly PropertyMetadata InteractiveSMSPropertyMetadata =
				new PropertyMetadata("InteractiveSMS", "InteractiveSMS", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, (AbstractObject obj) => Nodes.AbstractNonQueueSMSContentNodeKind<Nodes.InteractiveSMS.Kind>.Instance);

			public static readonly PropertyMetadata PreviousInteractiveSMSValuePropertyMetadata =
				new PropertyMetadata("PreviousInteractiveSMSValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

			public static readonly PropertyMetadata CustomNamePropertyMetadata =
				new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);

			public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata =
				new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);

			/// <summary>
			/// Name changes made through this descriptor go through SetName rather than writing the
			/// field.
			/// </summary>
			public static readonly NamePropertyDescriptor<QueueInteractiveSMS> NamePropertyDescriptor =
				new NamePropertyDescriptor<QueueInteractiveSMS>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false, o => null, null), o => NamePropertyMetadata, (QueueInteractiveSMS obj) => obj.Name, (QueueInteractiveSMS obj, string val) => { obj.SetName(val); });

			/// <summary>
			/// No setter is passed here; MSISDN changes as an expression, through SetMSISDN or
			/// AddExpression and RemoveExpression, and this descriptor's CollectionIndex is what
			/// ChildCollectionIsEmpty, GetExpression and InnerLoadChildren compare against.
			/// </summary>
			public static readonly ExpressionPropertyDescriptor<QueueInteractiveSMS> MSISDNPropertyDescriptor =
				new ExpressionPropertyDescriptor<QueueInteractiveSMS>(new PropertyDescriptorInfo(PropertyType.Expression, "MSISDN", "MSISDN", null, null, false, false, false, true, true, false, false, o => null, null), o => MSISDNPropertyMetadata, (QueueInteractiveSMS obj) => obj.MSISDN, null, null, CollectionIndex.MSISDN, MSISDNPropertyMetadata, false);

			/// <summary>
			/// Sets MSISDN from expression text by handing this node and the MSISDN descriptor to
			/// AbstractExpression.SetExpression; attribute loading uses it to turn the stored
			/// string back into an expression.
			/// </summary>
			public void SetMSISDN(string val)
				=> ServiceStudio.Expressions.AbstractExpression.SetExpression((AbstractObject)this, MSISDNPropertyDescriptor, val);

			/// <summary>
			/// Pairs the reference getter and setter with the previous-value getter and setter, so
			/// the descriptor handles both sides of the by-name reference together.
			/// </summary>
			public static readonly ReferedByNamePropertyDescriptor<QueueInteractiveSMS, Nodes.InteractiveSMS> InteractiveSMSPropertyDescriptor =
				new ReferedByNamePropertyDescriptor<QueueInteractiveSMS, Nodes.InteractiveSMS>(new PropertyDescriptorInfo(PropertyType.Reference, "InteractiveSMS", "Interactive SMS", "ServiceStudio.Framework/Images/InteractiveSMSLink.ico", null, false, false, false, true, true, false, false, o => null, null), o => InteractiveSMSPropertyMetadata, (QueueInteractiveSMS obj) => obj.InteractiveSMS, (QueueInteractiveSMS obj, Nodes.InteractiveSMS val) => { obj.InteractiveSMS = val; }, (QueueInteractiveSMS obj) => obj.PreviousInteractiveSMSValue, (QueueInteractiveSMS obj, PreviousValue val) => { obj.PreviousInteractiveSMSValue = val; });

			/// <summary>
			/// Wraps the previous value and points back to the InteractiveSMS descriptor it belongs
			/// to.
			/// </summary>
			public static readonly PreviousValuePropertyDescriptor<QueueInteractiveSMS> PreviousInteractiveSMSValuePropertyDescriptor =
				new PreviousValuePropertyDescriptor<QueueInteractiveSMS>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousInteractiveSMSValue", "PreviousInteractiveSMSValue", null, null, true, false, false, false, false, false, false, o => null, null), o => PreviousInteractiveSMSValuePropertyMetadata, (QueueInteractiveSMS obj) => obj.PreviousInteractiveSMSValue, InteractiveSMSPropertyDescriptor);

			public static readonly StringPropertyDescriptor<QueueInteractiveSMS> CustomNamePropertyDescriptor =
				new StringPropertyDescriptor<QueueInteractiveSMS>(new PropertyDescriptorInfo(PropertyType.String, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, o => null, null), o => CustomNamePropertyMetadata, (QueueInteractiveSMS obj) => obj.CustomName, (QueueInteractiveSMS obj, string val) => { obj.CustomName = val; }, false);

			/// <summary>
			/// The default delegate yields false for this flag, while the string descriptors above
			/// default to null.
			/// </summary>
			public static readonly BooleanPropertyDescriptor<QueueInteractiveSMS> CustomNameIsSuffixPropertyDescriptor =
				new BooleanPropertyDescriptor<QueueInteractiveSMS>(new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, o => false, null), o => CustomNameIsSuffixPropertyMetadata, (QueueInteractiveSMS obj) => obj.CustomNameIsSuffix, (QueueInteractiveSMS obj, bool val) => { obj.CustomNameIsSuffix = val; });

			/// <summary>
			/// The Arguments collection is identified by a numeric collection index; the same cast
			/// value appears in ChildCollectionIsEmpty and InnerLoadChildren, so all three must
			/// stay in step.
			/// </summary>
			public static readonly CollectionMetadata ArgumentsCollectionMetadata =
				new CollectionMetadata((CollectionIndex)(ushort)80, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);

			public static readonly CollectionMetadata MetadataCollectionMetadata =
				new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

			/// <summary>
			/// MSISDN is described as a collection although it holds at most one expression, which
			/// lets it share the child-collection and expression plumbing.
			/// </summary>
			public static readonly CollectionMetadata MSISDNCollectionMetadata =
				new CollectionMetadata(CollectionIndex.MSISDN, "MSISDN", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

			#region Overriden methods

			/// <summary>
			/// Reports emptiness per child collection. Arguments and metadata defer to
			/// Collections.IsEmpty, and the MSISDN slot counts as empty exactly when MSISDN is
			/// null. A node with an MSISDN expression set therefore returns false for the MSISDN
			/// index, and unknown indexes go to the base class.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case (CollectionIndex)(ushort)80:
						return Collections.IsEmpty(Arguments);
					case CollectionIndex.Metadata:
						return Collections.IsEmpty((ISSCollection<AbstractMetadata>)Metadata);
					default:
						if (collectionIndex == MSISDNPropertyDescriptor.CollectionIndex)
						{
							return MSISDN == null;
						}
						else
						{
							return base.ChildCollectionIsEmpty(collectionIndex);
						}
				}
			}

			#endregion

			#region IParent<Argument>: Arguments

			void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
			{
				// The collection change runs inside DoModelChangeAffectingScopeCaches with
				// isLazyLoading passed through; notifications are raised only after the change has
				// been made.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					// Initialize is applied first and its result stored back into Arguments, so
					// the Add below works on that returned collection rather than whatever the
					// field held before.
					Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
					DebugExtensions.AndCheckResult(Arguments.Add(child));
				});

				// The after-add hook runs before the collection-update notification; removal below
				// uses the opposite order.
				OnAfterChildAdded(child);

				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<Argument>.RemoveChild(Argument child)
			{
				// Arguments is removed by value, so no position is looked up and -1 is handed to
				// OnAfterChildRemoved.
				int indexInParent = -1;

				// Removal runs in the same cache-affecting wrapper, with the lazy-loading flag
				// fixed at false.
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					DebugExtensions.AndCheckResult(Arguments.Remove(child));
				});

				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// A change inside one argument is reported as an update of the whole Arguments
			/// collection, carrying along the original change's metadata, its owner and the
			/// change-tracking flag.
			/// </summary>
			void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
			{
				return ArgumentsCollectionMetadata;
			}

			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
			{
				return Arguments;
			}

			#endregion

			#region IParent<AbstractMetadata>: Metadata

			/// <summary>
			/// Metadata children follow the same add sequence as arguments: initialize and store
			/// the collection, add inside the cache wrapper, then run the after-add hook and raise
			/// the ChildCreated notification.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
					DebugExtensions.AndCheckResult(Metadata.Add(child));
				});

				OnAfterChildAdded(child);

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index must be taken before removal, because afterwards the child is no
				// longer in Metadata; RemoveAt uses it, and OnAfterChildRemoved receives it.
				int indexInParent = Metadata.IndexOf(child).AndCheckResult();

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					Metadata.RemoveAt(indexInParent);
				});

				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}

			#endregion

			#region Child collections

			/// <summary>
			/// Arguments are matched by the exact Argument kind instance, while metadata is matched
			/// by type, so any kind deriving from AbstractMetadataKind maps to the metadata
			/// collection.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind == AbstractObjectKind<Argument.Kind>.Instance)
				{
					return ArgumentsCollectionMetadata;
				}
				if (kind is AbstractMetadataKind)
				{
					return MetadataCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			#endregion

			#region MSISDN: Expression

			#endregion

			/// <summary>
			/// MSISDN is the only expression this node lists.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return MSISDNCollectionMetadata;
				}
			}

			/// <summary>
			/// Returns MSISDN when the index matches its descriptor's collection index; any other
			/// index is left to the base class.
			/// </summary>
			public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == MSISDNPropertyDescriptor.CollectionIndex)
				{
					return MSISDN;
				}

				return base.GetExpression(expressionIndex);
			}

			/// <summary>
			/// An incoming expression is claimed only when its associated property is the MSISDN
			/// descriptor. MustNotBeSet checks that the slot is empty beforehand, and SetMSISDN
			/// with PropertyChanged stores the expression before the after-add hook runs.
			/// </summary>
			protected sealed override void AddExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
				{
					MSISDN.MustNotBeSet();
					SetMSISDN(child, SetReason.PropertyChanged);

					OnAfterChildAdded(child);
					return;
				}

				base.AddExpression(child);
			}

			protected sealed override void RemoveExpression(AbstractExpression child)
			{
				// Removing MSISDN requires it to be set and clears the slot by storing null.
				if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
				{
					MSISDN.MustBeSet();
					SetMSISDN(null, SetReason.PropertyChanged);
					return;
				}

				base.RemoveExpression(child);
			}

			protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
				{
					return MSISDNCollectionMetadata;
				}

				return base.GetExpressionCollectionId(child);
			}

			#region Expression verification

			/// <summary>
			/// MSISDN expressions are required to be of Text type, with the RequiredTypes built
			/// from OwnerESpace; other expression properties use the base rules.
			/// </summary>
			public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				if (exprProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
				{
					return new RequiredTypes(OwnerESpace, TypeKind.Text);
				}

				return base.GetRequiredExpressionTypes(exprProperty);
			}

			/// <summary>
			/// Mandatory checks for MSISDN come from its descriptor, which adds any messages
			/// through addMessage; the base class is not consulted for this property.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if (exprProperty.AsPropertyDescriptor == MSISDNPropertyDescriptor)
				{
					MSISDNPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return;
				}

				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}

			#endregion

			/// <summary>
			/// The typed-parent constructors all cast to IParent&lt;AbstractNode&gt; and funnel
			/// into the general parent-and-name constructor.
			/// </summary>
			public QueueInteractiveSMS(AbstractEntity parent, string name) :
				this((IParent<AbstractNode>)parent, name) { }

			public QueueInteractiveSMS(AbstractFlow parent, string name) :
				this((IParent<AbstractNode>)parent, name) { }

			public QueueInteractiveSMS(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
				this((IParent<AbstractNode>)parent, name) { }

			/// <summary>
			/// Collections start empty so later reads never see null.
			/// </summary>
			public QueueInteractiveSMS(IParent<AbstractNode> parent, string name) :
				base(parent)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				// The name is set and initialization completed under the write lock; the finally
				// block releases the lock even if SetName or OnAfterInit throws.
				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction sets no name and skips both OnAfterInit and the write lock.
			/// </summary>
			private QueueInteractiveSMS(ObjectKey key) :
				base(key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			/// <summary>
			/// Same steps as the public parent-and-name constructor, with the object key also
			/// passed to the base class.
			/// </summary>
			[ModelAPIConstructor]
			internal QueueInteractiveSMS(IParent<AbstractNode> parent, ObjectKey key, string name) :
				base(parent, key)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				EnterWriteLock();
				try
				{
					SetName(name);
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Undo restore reads fields in the order Serialize writes them for undo; reordering
			/// one side without the other would assign values to the wrong fields.
			/// </summary>
			public QueueInteractiveSMS(IUndoDeserializer reader) :
				base(reader)
			{
				_arguments = Collections.EmptyCollection<Argument>();
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				reader.Read(out _name);
				reader.Read(out _msisdn);
				reader.Read(out _interactiveSMS);
				reader.Read(out _previousInteractiveSMSValue);
				reader.Read(out _customName);
				reader.Read(out _customNameIsSuffix);
				reader.Read(out _arguments);
				// A null collection read from the stream is replaced by an empty one, keeping the
				// never-null rule for Arguments and Metadata.
				if (_arguments == null)
				{
					_arguments = Collections.EmptyCollection<Argument>();
				}
				reader.Read(out _metadata);
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}

			/// <summary>
			/// Base fields are written first, matching the undo constructor, which reads through
			/// the base constructor before reading its own fields.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				// The name is written only for undo streams; every other field is written only
				// when the writer's ShouldSerialize accepts its metadata.
				if (writer.ForUndo)
				{
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(MSISDNPropertyMetadata))
				{
					writer.Write(_msisdn);
				}
				if (writer.ShouldSerialize(InteractiveSMSPropertyMetadata))
				{
					writer.Write(_interactiveSMS);
				}
				if (writer.ShouldSerialize(PreviousInteractiveSMSValuePropertyMetadata))
				{
					writer.Write(_previousInteractiveSMSValue);
				}
				if (writer.ShouldSerialize(CustomNamePropertyMetadata))
				{
					writer.Write(_customName);
				}
				if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
				{
					writer.Write(_customNameIsSuffix);
				}
				if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
				{
					writer.Write(Arguments);
				}
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					writer.Write(Metadata);
				}
			}

			/// <summary>
			/// Attribute-based loading: the reference, previous value and custom-name values are
			/// read straight into the fields, bypassing the property setters.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_interactiveSMS = loader.LoadReference<Nodes.InteractiveSMS>(this, InteractiveSMSPropertyMetadata);
				_previousInteractiveSMSValue = loader.GetPreviousValue(PreviousInteractiveSMSValuePropertyMetadata);
				_customName = loader.GetString(CustomNamePropertyMetadata);
				_customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
				// When MSISDN is not stored as a child element, it is read as an attribute string;
				// converting that text into an expression is deferred through
				// ExecuteDuringLoadOrImport rather than done at once.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata))
				{
					ExecuteDuringLoadOrImport(() =>
					{
						SetMSISDN(loader.GetString(MSISDNPropertyMetadata));
					});
				}
			}

			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				// The name is written as an attribute only for doc savers.
				if (saver.IsDocSaver)
				{
					saver.AddAttribute(NamePropertyMetadata, Name);
				}

				if (saver.ShouldSave(this, InteractiveSMSPropertyMetadata))
				{
					// The reference is saved together with its previous-value metadata; the
					// conditional passes a null reference on as null.
					saver.SaveReference(this, InteractiveSMSPropertyMetadata, PreviousInteractiveSMSValuePropertyMetadata, _interactiveSMS == null ? null : _interactiveSMS);
				}
				// The previous value is written as its own attribute only when no reference is
				// held and a previous value exists; with a reference set, this branch writes
				// nothing.
				if (saver.ShouldSave(this, PreviousInteractiveSMSValuePropertyMetadata) && _previousInteractiveSMSValue != null && _interactiveSMS == null)
				{
					saver.AddAttribute(PreviousInteractiveSMSValuePropertyMetadata, _previousInteractiveSMSValue);
				}
				if (saver.ShouldSave(this, CustomNamePropertyMetadata))
				{
					saver.AddAttribute(CustomNamePropertyMetadata, _customName);
				}
				if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
				{
					saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
				}
				// MSISDN is written as an attribute only when the saver does not save it as an
				// element, matching the attribute path in LoadPropertyAttributes.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata) && saver.ShouldSave(this, MSISDNPropertyMetadata))
				{
					saver.AddAttribute(MSISDNPropertyMetadata, _msisdn);
				}
			}

			/// <summary>
			/// Element-based loading of children, run after the base class loads its own.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				// The element form of MSISDN is loaded here, the counterpart of the attribute
				// fallback in LoadPropertyAttributes.
				if (loader.LoadExpressionOrSQLExpressionAsElement(MSISDNPropertyMetadata))
				{
					loader.LoadChildren(this, MSISDNPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(ArgumentsCollectionMetadata))
				{
					loader.LoadChildren(this, (CollectionIndex)(ushort)80);
				}
				// Metadata children are loaded under a numeric collection index when the loader
				// accepts MetadataCollectionMetadata.
				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, (CollectionIndex)(ushort)398);
				}
			}
		}
	}
}
