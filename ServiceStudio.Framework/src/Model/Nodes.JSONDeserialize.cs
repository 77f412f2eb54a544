/*
 * Defines a model node that holds a name, a description, a JSON string expression, a target data
 * type reference, a saved previous type value, a date format and a metadata collection. Static
 * getter and setter delegates, PropertyMetadata keys and property descriptors expose each of these
 * to the shared machinery for undo serialization, XML load and save, merge, text resources and
 * editing. The Type reference and PreviousTypeValue work as a pair. When the type cannot be
 * resolved, the referenced name is kept in PreviousTypeValue, and Rebind or InnerRefreshState
 * later turn it back into a real reference. Scope entries then expose a "Data" runtime property
 * typed by the current Type.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using NRNodes = BridaNia.Model.Logic.Nodes;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class JSONDeserialize : AbstractNode, global::BridaNia.Model.Logic.Nodes.IJSONDeserializeNode, IObjectWithTypeProperty, IObjectWithTypeDependentOnRecordDefinition, IReferedInScope, IReferedByName, IObjectWithDescription, IObjectWithWritableName, IObjectWithPropertiesReferedByName, IReferer
		{
			/// <summary>
			/// Each getter and setter pair reads or writes the private backing field directly, so
			/// callers holding these delegates skip the SetName, SetType and similar methods used
			/// elsewhere in the class.
			/// </summary>
			internal static readonly Func<Nodes.JSONDeserialize, string> _nameGetter = obj => obj._name;
			internal static readonly Action<Nodes.JSONDeserialize, string> _nameSetter = (obj, val) => { obj._name = val; };

			internal static readonly Func<Nodes.JSONDeserialize, string> _descriptionGetter = obj => obj._description;
			internal static readonly Action<Nodes.JSONDeserialize, string> _descriptionSetter = (obj, val) => { obj._description = val; };

			internal static readonly Func<Nodes.JSONDeserialize, AbstractType> _typeGetter = obj => obj._type;
			internal static readonly Action<Nodes.JSONDeserialize, AbstractType> _typeSetter = (obj, val) => { obj._type = val; };

			internal static readonly Func<Nodes.JSONDeserialize, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
			internal static readonly Action<Nodes.JSONDeserialize, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };

			internal static readonly Func<Nodes.JSONDeserialize, JSONDateFormat> _dateFormatGetter = obj => obj._dateFormat;
			internal static readonly Action<Nodes.JSONDeserialize, JSONDateFormat> _dateFormatSetter = (obj, val) => { obj._dateFormat = val; };
			/// <summary>
			/// Each PropertyMetadata instance is the key that Serialize, the XML load and save
			/// methods, the merge methods and CallEventsForMergedProperties pass around to refer to
			/// one property.
			/// </summary>
			internal static readonly PropertyMetadata DateFormatPropertyMetadata = new PropertyMetadata("DateFormat", "DateFormat", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			internal static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			internal static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", false, string.Empty, true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
			internal static readonly PropertyMetadata JSONPropertyMetadata = new PropertyMetadata("JSON", "JSONString", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			internal static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

			internal static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);

#pragma warning disable 618
			/// <summary>
			/// Warning 618 is the obsolete-member warning; it is suppressed around these
			/// declarations because they use members marked obsolete.
			/// </summary>
			internal static readonly Func<Nodes.JSONDeserialize, ISSSequence<AbstractMetadata>> _metadataGetter = (obj => obj._metadata);
			internal static readonly Action<Nodes.JSONDeserialize, ISSSequence<AbstractMetadata>> _metadataSetter = ((obj, val) => { obj._metadata = val; });
			internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
#pragma warning restore 618

			internal static readonly Func<Nodes.JSONDeserialize, ServiceStudio.Expressions.AbstractExpression> _jsonGetter = obj => obj._json;
			internal static readonly Action<Nodes.JSONDeserialize, ServiceStudio.Expressions.AbstractExpression> _jsonSetter = (obj, val) => { obj._json = val; };

#pragma warning disable 618
			/// <summary>
			/// Ties the JSON expression to CollectionIndex.JSON, the index that InnerLoadChildren
			/// and SaveChildren use when the expression is stored as a child element instead of an
			/// attribute.
			/// </summary>
			internal static readonly CollectionMetadata JSONCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.JSON, "JSONString", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
#pragma warning restore 618

			private string _name;
			private string _description;
			private ServiceStudio.Expressions.AbstractExpression _json;
			private AbstractType _type;
			private PreviousValue _previousTypeValue;
			private BridaNia.Model.Implementation.Enumerations.JSONDateFormat _dateFormat;
			/// <summary>
			/// Starts as an empty sequence rather than null, and every constructor assigns the
			/// empty sequence again before anything else runs.
			/// </summary>
			private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
			internal static readonly NamePropertyDescriptor<Nodes.JSONDeserialize> NamePropertyDescriptor;
			internal static readonly DescriptionPropertyDescriptor<Nodes.JSONDeserialize> DescriptionPropertyDescriptor;
			internal static readonly ExpressionPropertyDescriptor<Nodes.JSONDeserialize> JSONPropertyDescriptor;
			internal static readonly TypePropertyDescriptor<Nodes.JSONDeserialize, AbstractType> TypePropertyDescriptor;
			internal static readonly PreviousValuePropertyDescriptor<Nodes.JSONDeserialize> PreviousTypeValuePropertyDescriptor;
			internal static readonly EnumPropertyDescriptor<Nodes.JSONDeserialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat> DateFormatPropertyDescriptor;

			/// <summary>
			/// Builds the descriptors once per type. TypePropertyDescriptor must be assigned before
			/// PreviousTypeValuePropertyDescriptor, because it is passed into that constructor;
			/// with the order swapped, a null would be passed instead.
			/// </summary>
			static JSONDeserialize()
			{
				NamePropertyDescriptor = new NamePropertyDescriptor<Nodes.JSONDeserialize>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.NonOverridableString,
						"Name",
						"Name",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						obj => null,
						null),
					o => NamePropertyMetadata,
					obj => obj.Name,
					(obj, val) => obj.SetName(val));

				DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<Nodes.JSONDeserialize>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.Text,
						"Description",
						"Description",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						true,
						false,
						obj => null,
						null),
					o => DescriptionPropertyMetadata,
					obj => obj.Description,
					(obj, val) => obj.Description = val);

				// No setter delegate is given for JSON. The expression is written through SetJSON
				// during load and through AbstractExpression.SetExpression during merge.
				JSONPropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.JSONDeserialize>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.Expression,
						"JSON",
						"JSON String",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						obj => null,
						null),
					o => JSONPropertyMetadata,
					obj => obj.JSON,
					null,
					null,
					BridaNia.Model.Implementation.CollectionIndex.JSON,
					JSONPropertyMetadata,
					false);

				// Receives accessors for both Type and PreviousTypeValue, which lets
				// GetValueByPreviousValue and CoerceValueAndKeepPrevious below read and update the
				// pair together.
				TypePropertyDescriptor = new TypePropertyDescriptor<Nodes.JSONDeserialize, AbstractType>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.Type,
						"Type",
						"Data Type",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						obj => null,
						null),
					o => TypePropertyMetadata,
					obj => obj.Type,
					(obj, val) => obj.Type = val,
					obj => obj.PreviousTypeValue,
					(obj, val) => obj.PreviousTypeValue = val);

				PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Nodes.JSONDeserialize>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
						"PreviousTypeValue",
						"PreviousTypeValue",
						null,
						null,
						true,
						false,
						false,
						false,
						false,
						false,
						false,
						obj => null,
						null),
					o => PreviousTypeValuePropertyMetadata,
					obj => obj.PreviousTypeValue,
					TypePropertyDescriptor);

				// The default-value callback casts the object and returns DateFormatDefaultValue,
				// the same value InitializeDefaultValues falls back to.
				DateFormatPropertyDescriptor = new EnumPropertyDescriptor<Nodes.JSONDeserialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat>(
					new PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.EnumRadio,
						"DateFormat",
						"Date Format",
						null,
						null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						obj => ((Nodes.JSONDeserialize)obj).DateFormatDefaultValue,
						null),
					o => DateFormatPropertyMetadata,
					obj => obj.DateFormat,
					(obj, val) => obj.DateFormat = val);
			}

/// <summary>
/// Replaces DateFormat only when it is still JSONDateFormat.Invalid, so a format that is already
/// set survives. Constructors call this after SetName, while still holding the write lock.
/// </summary>
private void InitializeDefaultValues()
				{
					if (DateFormat == JSONDateFormat.Invalid)
			{
				DateFormat = DateFormatDefaultValue;
			}
				}

			#region Constructor
			/// <summary>
			/// These three typed overloads forward to the IParent&lt;AbstractNode&gt; constructor
			/// through an as cast on the parent.
			/// </summary>
			public JSONDeserialize(AbstractEntity parent, string name) : this(parent: parent as IParent<AbstractNode>, name: name) { }

			public JSONDeserialize(AbstractFlow parent, string name) : this(parent: parent as IParent<AbstractNode>, name: name) { }

			public JSONDeserialize(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this(parent: parent as IParent<AbstractNode>, name: name) { }

			/// <summary>
			/// Name and defaults are set and OnAfterInit runs under the write lock. The finally
			/// block releases the lock even if SetName or OnAfterInit throws.
			/// </summary>
			public JSONDeserialize(IParent<AbstractNode> parent, string name) : base(parent)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				EnterWriteLock();
				try
				{
					SetName(name);

					InitializeDefaultValues();

					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction skips SetName, InitializeDefaultValues and OnAfterInit, so
			/// every property keeps its field default.
			/// </summary>
			private JSONDeserialize(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}

			[ModelAPIConstructorAttribute]
			internal JSONDeserialize(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				EnterWriteLock();
				try
				{
					SetName(name);

					InitializeDefaultValues();

					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Reads the fields in a fixed order: name, description, json, type, previous type
			/// value, date format, metadata. This matches the order in which Serialize writes them.
			/// </summary>
			public JSONDeserialize(IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();

				reader.Read(out _name);
				reader.Read(out _description);
				reader.Read(out _json);
				reader.Read(out _type);
				reader.Read(out _previousTypeValue);
				reader.Read(out _dateFormat);
				reader.Read(out _metadata);

				// A null metadata read is replaced with the empty sequence, so the field is never
				// left null after undo deserialization.
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}
			#endregion

			#region Serialize
			/// <summary>
			/// Each property is written only when the writer's ShouldSerialize accepts its
			/// metadata, in the same order the undo constructor reads them.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);

				if (writer.ShouldSerialize(NamePropertyMetadata))
				{
					writer.Write(_name);
				}

				if (writer.ShouldSerialize(DescriptionPropertyMetadata))
				{
					writer.Write(_description);
				}

				if (writer.ShouldSerialize(JSONPropertyMetadata))
				{
					writer.Write(_json);
				}

				if (writer.ShouldSerialize(TypePropertyMetadata))
				{
					writer.Write(_type);
				}

				if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
				{
					writer.Write(_previousTypeValue);
				}

				if (writer.ShouldSerialize(DateFormatPropertyMetadata))
				{
					writer.Write(_dateFormat);
				}

				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					writer.Write(Metadata);
				}
			}
			#endregion Serialize

			#region Load
			/// <summary>
			/// Name, description, type reference, previous value and date format come from
			/// attributes. JSON is read here only when the loader does not treat expressions as
			/// elements; otherwise InnerLoadChildren loads it.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);

				_name = loader.GetString(NamePropertyMetadata);
				_description = loader.GetString(DescriptionPropertyMetadata);
				_type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
				_previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
				_dateFormat = loader.GetEnum<JSONDateFormat>(DateFormatPropertyMetadata);

				if (!loader.LoadExpressionOrSQLExpressionAsElement(JSONPropertyMetadata))
				{
					// Parsing the JSON string is deferred through ExecuteDuringLoadOrImport rather
					// than assigned to the field immediately.
					ExecuteDuringLoadOrImport(() => SetJSON(loader.GetString(JSONPropertyMetadata)));
				}
			}
			#endregion Load

			#region Save
			/// <summary>
			/// The Type reference is saved through SaveReference, which also receives the
			/// PreviousTypeValue metadata.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);

				if (saver.ShouldSave((AbstractObject)this, NamePropertyMetadata))
				{
					saver.AddAttribute(NamePropertyMetadata, _name);
				}

				if (saver.ShouldSave((AbstractObject)this, DescriptionPropertyMetadata))
				{
					saver.AddAttribute(DescriptionPropertyMetadata, _description);
				}

				if (saver.ShouldSave((AbstractObject)this, TypePropertyMetadata))
				{
					saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
				}

				// The separate previous-value attribute is written only when there is no Type but
				// a previous value exists. For example, an unresolved type keeps its name in the
				// file while a resolved one is written only by SaveReference.
				if (saver.ShouldSave((AbstractObject)this, PreviousTypeValuePropertyMetadata) && (_previousTypeValue is not null) && (_type is null))
				{
					saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
				}

				if (saver.ShouldSave((AbstractObject)this, DateFormatPropertyMetadata))
				{
					saver.AddAttribute(DateFormatPropertyMetadata, _dateFormat);
				}

				// JSON goes out as an attribute only when the saver does not store expressions as
				// elements. SaveChildren covers the opposite case, so the two complementary checks
				// write JSON at most once.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(JSONPropertyMetadata) && saver.ShouldSave((AbstractObject)this, JSONPropertyMetadata))
				{
					saver.AddAttribute(JSONPropertyMetadata, _json);
				}
			}

			/// <summary>
			/// Mirrors LoadPropertyAttributes: JSON is loaded from a child element under its
			/// collection index only when the loader reads expressions as elements. Metadata
			/// children load when ShouldLoad allows it.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);

				if (loader.LoadExpressionOrSQLExpressionAsElement(JSONPropertyMetadata))
				{
					loader.LoadChildren(this, JSONPropertyDescriptor.CollectionIndex);
				}

				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
				}
			}

			/// <summary>
			/// Mirrors SavePropertyAttributes for JSON, then writes every metadata item, passing
			/// Metadata.Count as the number of children.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);

				if (saver.SaveExpressionOrSQLExpressionAsElement(JSONPropertyMetadata) && saver.ShouldSave((AbstractObject)this, JSONPropertyMetadata))
				{
					saver.SaveChild(JSONPropertyMetadata, JSONPropertyDescriptor.CollectionIndex, JSON);
				}

				if (saver.ShouldSave((AbstractObject)this, MetadataCollectionMetadata))
				{
					saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
				}
			}
			#endregion Save

			/// <summary>
			/// Only a Type pointing at previousObject is swapped, through SetType with
			/// ReferenceReplaced. Because of the as cast, a replacement that is not an AbstractType
			/// sets Type to null.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);

				if ((_type is not null) && (previousObject == _type))
				{
					var typeRef = newObject as AbstractType;
					SetType(typeRef, SetReason.ReferenceReplaced);
				}
			}

			/// <summary>
			/// Clears the field directly instead of calling SetType. The debug assertion expects
			/// change tracking on the owning eSpace to be off when this runs.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);

				DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

				if ((_type is not null) && (previousObject == _type))
				{
					_type = null;
				}
			}

			/// <summary>
			/// Yields the base class references first, then Type when it is set. PreviousTypeValue
			/// is not yielded because it holds a name, not an object.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (AbstractObject referedObject in base.ReferedObjects)
					{
						yield return referedObject;
					}

					if (_type is not null)
					{
						yield return _type;
					}
				}
			}

			/// <summary>
			/// Rebinds a lost type by name. Example: PreviousName is "Order" and an object is
			/// renamed to "order"; the case-insensitive match proceeds. If the object is an
			/// AbstractType, its name-in-reference matches, and both validity checks pass, Type
			/// becomes it and PreviousTypeValue is cleared. Otherwise the method returns false.
			/// With no previous value or a different name, it returns true without changes.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
			{
				bool result = true;

				string expectedNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				string newName = renamedObj.AsAbstractObject.Name;

				if ((PreviousTypeValue is not null) && StringUtils.EqualsIgnoreCase(newName, PreviousTypeValue.PreviousName))
				{
					AbstractType reference = renamedObj as AbstractType;
					if (reference is null)
					{
						result = false;
					}
					else if (StringUtils.EqualsIgnoreCase(expectedNameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
					{
						Type = reference;
						PreviousTypeValue = null;
					}
					else
					{
						result = false;
					}
				}

				return result;
			}

			/// <summary>
			/// Yields at most one name, the stored PreviousName, while a type reference is still
			/// unresolved.
			/// </summary>
			IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					if (PreviousTypeValue is not null)
					{
						yield return PreviousTypeValue.PreviousName;
					}
				}
			}

			/// <summary>
			/// Checks each property one by one and raises OnPropertyUpdate only for those the merge
			/// actually set. The metadata collection is not covered here.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);

				if (wasSet(NamePropertyMetadata))
				{
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DescriptionPropertyMetadata))
				{
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				if (wasSet(JSONPropertyMetadata))
				{
					OnPropertyUpdate(JSONPropertyMetadata);
				}
				if (wasSet(TypePropertyMetadata))
				{
					OnPropertyUpdate(TypePropertyMetadata);
				}
				if (wasSet(PreviousTypeValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
				}
				if (wasSet(DateFormatPropertyMetadata))
				{
					OnPropertyUpdate(DateFormatPropertyMetadata);
				}
			}

			#region Merge Protected
			/// <summary>
			/// Copies each property from the matched foreign object with SetReason.Merge, unless
			/// Match asks to skip it, in which case its metadata is added to skippedProperties.
			/// PreviousTypeValue is merged before Type on purpose: a previous value created below
			/// from an unmatched foreign type is not then overwritten by the foreign one.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);

				var foreignObj = (Nodes.JSONDeserialize)Match!.ForeignObject;

				if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousTypeValuePropertyMetadata);
				}
				else
				{
					SetPreviousTypeValue(foreignObj.PreviousTypeValue, SetReason.Merge);
				}

				if (Match.SkipProperty(NamePropertyMetadata))
				{
					skippedProperties.Add(NamePropertyMetadata);
				}
				else
				{
					SetName(foreignObj.Name, SetReason.Merge);
				}

				if (Match.SkipProperty(DescriptionPropertyMetadata))
				{
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else
				{
					SetDescription(foreignObj.Description, SetReason.Merge);
				}

				if (Match.SkipProperty(TypePropertyMetadata))
				{
					skippedProperties.Add(TypePropertyMetadata);
				}
				else
				{
					{
						var foreignRef = foreignObj.Type;
						// The foreign type is mapped to its local counterpart. A zombie local
						// match is treated the same as no match.
						AbstractType localRef = foreignRef is not null ? (AbstractType)MatchTree.ForeignToLocal(foreignRef)! : null;
						if ((localRef is not null) && localRef.IsZombie)
						{
							localRef = null;
						}
						// Foreign Reference Found, Local Not Found -> set LocalValue = null and store PreviousValue
						if ((localRef is null) && (foreignRef is not null))
						{
							IReferedByName name = foreignRef;
							PreviousTypeValue = new PreviousValue(this, name);
						}
						// With localRef null, this clears the local Type while PreviousTypeValue
						// keeps the foreign name for InnerRefreshState to resolve later.
						SetType(localRef, SetReason.Merge);
					}
				}

				if (Match.SkipProperty(DateFormatPropertyMetadata))
				{
					skippedProperties.Add(DateFormatPropertyMetadata);
				}
				else
				{
					SetDateFormat(foreignObj.DateFormat, SetReason.Merge);
				}
			}

			/// <summary>
			/// Merges the JSON expression separately from the regular properties. SetExpression
			/// copies it while mapping each foreign reference to its local counterpart through
			/// MatchTree.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeExpressionsAndSQLExpressions(skippedProperties);

				var typedMatch = (Nodes.JSONDeserialize)Match!.ForeignObject;

				// The foreign JSON is passed so Match can decide on skipping with the expression
				// itself in view.
				if (Match.SkipProperty(JSONPropertyMetadata, typedMatch?.JSON))
				{
					skippedProperties.Add(JSONPropertyMetadata);
				}
				else
				{
					{
						ServiceStudio.Expressions.AbstractExpression.SetExpression(this, JSONPropertyDescriptor, typedMatch.JSON, obj => MatchTree.ForeignToLocal(obj)!);
						if (typedMatch.JSON is not null)
						{
							// The new local expression takes over the foreign expression's Match
							// object and is set as its LocalObject. This relies on SetExpression
							// having created a local JSON whenever the foreign one is non-null.
							JSON!.Match = typedMatch.JSON.Match;
							JSON.Match.LocalObject = JSON;
						}
					}
				}
			}
			#endregion Merge Protected

			/// <summary>
			/// Visits the JSON expression's text resources only when JSON exists and the kind
			/// reports translation resources for the "JSON" property.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
			{
				base.ApplyToTextResources(action);

				if ((JSON is not null) && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "JSON", JSON))
				{
					JSON.ApplyToTextResources(action);
				}
			}

			/// <summary>
			/// Always returns false, so this class never excludes itself from scope, whatever the
			/// context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
			{
				return false;
			}

		  /// <summary>
		  /// Top-level scope cache; AddEntries adds nothing beyond the base class entries.
		  /// </summary>
		  private class JSONDeserializeScopeCache: AbstractNodeScopeCache {
		    private JSONDeserialize Owner { get { return (JSONDeserialize) this.owner; } }
		    public JSONDeserializeScopeCache(JSONDeserialize owner): base(owner) { }
    
		    protected override void AddEntries() {
		      base.AddEntries();
		    }
    
		  }
		  private partial class JSONDeserializeScopeEntry: AbstractNodeScopeEntry {
		    private JSONDeserialize Owner { get { return (JSONDeserialize) this.OwnerObject; } }
		    public JSONDeserializeScopeEntry(ScopeEntry parent, AbstractObject context, JSONDeserialize owner):
		      base (parent, context, owner) {}
    
		    // The tree folder to which this scope entry is shown.
		    public override string ScopeTreeFolder { get { return "Locals"; } }

		    /// <summary>
		    /// Children are the base entries followed by the runtime properties from
		    /// GetRuntimeProperties.
		    /// </summary>
		    protected override IEnumerable<ScopeEntry> GetChildren() {
		      return base.GetChildren().Concat(GetRuntimeProperties());
		    }

		    private IEnumerable<ScopeEntry> GetRuntimeProperties() {
		      // Exposes "Data". Its type comes from a lambda that reads Owner.Type when invoked,
		      // rather than from a value captured at construction.
		      yield return new RuntimeProperty(this, context, "Data", false, () => Owner.Type);
		    }
		  }

			/// <summary>
			/// Each call builds a new scope entry for this node under the given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new JSONDeserializeScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Supplies the node-specific cache used for top-level scope entries.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new JSONDeserializeScopeCache(this);
			}

			/// <summary>
			/// After import or merge, resolves a pending previous type value on a live node. If the
			/// current Type is valid, the previous value is simply dropped. If Type is invalid or
			/// null, a lookup by previous value runs: a hit clears PreviousTypeValue, and a miss
			/// registers a named reference with the owning eSpace so a later Rebind can complete
			/// it.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
				{
					if ((PreviousTypeValue is not null) && !IsZombie)
					{
						if (Type is not null)
						{
							if (TypePropertyDescriptor.IsValid(this, Type))
							{
								PreviousTypeValue = null;
							}
							else
							{
								Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);

								// If Not Found new search for a PreviousTypeValue
								if (Type is null)
								{
									OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
								}
								else
								{
									PreviousTypeValue = null; // Clear PreviousTypeValue
								}
							}
						}
						else
						{
							Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);

							// If Not Found new search for a PreviousTypeValue
							if (Type is null)
							{
								OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
							}
							else
							{
								PreviousTypeValue = null; // Clear PreviousTypeValue
							}
						}
					}
				}

				if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
				{
					// Runs for every import or merge refresh, including when the resolution block
					// above was skipped because there was no previous value or the node is a
					// zombie.
					TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			/// <summary>
			/// The name is mandatory for this node.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
			{
				get { return false; }
			}
			/// <summary>
			/// Exposes the static Name descriptor through the interface, so shared name-editing
			/// code uses the same descriptor as this class.
			/// </summary>
			PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
			{
				get { return NamePropertyDescriptor; }
			}

			/// <summary>
			/// Returns the same metadata key that Serialize, save and merge use for Description.
			/// </summary>
			PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
			{
				get { return DescriptionPropertyMetadata; }
			}
		}
	}
}
