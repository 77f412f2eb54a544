#pragma warning disable 108
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using BridaNia.Model;
using ServiceStudio.Model;
using BridaNia.Model.UI.Web.Widgets;

using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
#pragma warning restore 108

#pragma warning disable 1591
#pragma warning disable 108
#pragma warning disable CS0282 // There is no defined ordering between fields in multiple declarations of partial class or struct

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		
		public sealed partial class Button : WebWidgets.AbstractSubmitWidget, IButton
		{
			#region Meta-Model
			
			public sealed partial class Kind : WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Button.Kind>			
			{
				/// <summary>
				/// This order determines the order in which the child collections are listed for
				/// the kind: metadata first, then extended properties, then OnClick.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
			#endregion // Meta-Model
			
			
			
			#region Collections
			#region Collection: Standard Outputs
			
			/// <summary>
			/// This collection hides the base metadata of the same name and reuses the
			/// ExtendedProperties implementation. The setter requires the assigned value to be a
			/// TeamUniqueIdentifierDictionary of IExtendedProperty, otherwise the cast throws.
			/// </summary>
			public new static readonly CollectionMetadata StandardOutputsCollectionMetadata = new CollectionMetadata_XX(
				"WebWidgets.AbstractSubmitWidget.StandardOutputs",
				typeof(Button), // Defined Class
				typeof(ExtendedProperties), // Collection contains items of this type
				true, // Creatable
				true, // Editable
				true, // Deletable
				false, // Does not support values
				true, // Sortable
				false, // Duplicated Identifiers
				false, // Unsafe Identifiers 
				false, // Case-Sensitive by default
				() => ((WebWidgets.AbstractSubmitWidget) ((ReferenceableElementWithMetadata)WeakRefAlive)).StandardOutputs,
				(val) => ((WebWidgets.AbstractSubmitWidget) ((ReferenceableElementWithMetadata)WeakRefAlive)).StandardOutputs = (BridaNia.Internal.API.TeamUniqueIdentifierDictionary<BridaNia.Model.IExtendedProperty>) val,
				AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata, // Use same implementation as ExtendedProperties,
				new[] {
					ExtendedProperty.ValueCollectionMetadata,
				},
				new ICollectionMetadata[] {
					
					ExtendedProperty.ValuePropertyMetadata,
				}
				);
			#endregion // Collection: Standard Outputs
			#region Collection: Value
			
			/// <summary>
			/// The items of this collection are declared as ButtonValueExpressionEntry, but the
			/// setter casts to the dictionary of the more general
			/// AbstractSubmitWidgetValueExpressionEntry type.
			/// </summary>
			public new static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata_XX(
				"WebWidgets.AbstractSubmitWidget.Value",
				typeof(Button), // Defined Class
				typeof(WebWidgets.ButtonValueExpressionEntry), // Collection contains items of this type
				true, // Creatable
				true, // Editable
				true, // Deletable
				false, // Does not support values
				false, // Sortable
				false, // Duplicated Identifiers
				false, // Unsafe Identifiers 
				false, // Case-Sensitive by default
				() => ((WebWidgets.AbstractSubmitWidget) ((ReferenceableElementWithMetadata)WeakRefAlive)).ValueExpressions,
				(val) => ((WebWidgets.AbstractSubmitWidget) ((ReferenceableElementWithMetadata)WeakRefAlive)).ValueExpressions = (BridaNia.Internal.API.TeamUniqueIdentifierDictionary<WebWidgets.AbstractSubmitWidgetValueExpressionEntry>) val,
				CollectionMetadata.None, // Inherited - No inherited implementation from superclass IntermediateObject,

				new ICollectionMetadata[] {
				}
				);
			#endregion // Collection: Value
			#region Collection: On Click
			
			/// <summary>
			/// The OnClick collection cannot be created or deleted from the designer; it can only
			/// be edited. Its getter and setter cast the live weak reference to Button, so this
			/// metadata is valid only on Button instances.
			/// </summary>
			public static readonly CollectionMetadata OnClickCollectionMetadata = new CollectionMetadata_XX(
				"ServiceStudio.Model.WebWidgets.Button.OnClick",
				typeof(Button), // Defined Class
				typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent), // Collection contains items of this type
				false, // Not Creatable
				true, // Editable
				false, // Not Deletable
				false, // Does not support values
				false, // Sortable
				false, // Duplicated Identifiers
				false, // Unsafe Identifiers 
				false, // Case-Sensitive by default
				() => ((Button)WeakRefAlive).OnClick,
				(val) => ((Button)WeakRefAlive).OnClick = (WebWidgetEvents.ButtonOnClick) val,
				CollectionMetadata.None, // Inherited - No inherited implementation from superclass IntermediateObject,
				new[] {
					WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ExtendedPropertiesCollectionMetadata,
				},
				new ICollectionMetadata[] {
					WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ActionCollectionMetadata,
					WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ExtendedPropertiesCollectionMetadata,
					WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.InputParametersCollectionMetadata,
					
					WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ActionPropertyMetadata,
				}
				);
			#endregion // Collection: On Click
			#endregion // Collections

			#region Properties
			#region Property: Label
			
			/// <summary>
			/// The Label property does not allow null values. Its value is read with
			/// loader.GetString and is applied through SetLabel rather than through the plain
			/// setter.
			/// </summary>
			public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata_CC(
				"ServiceStudio.Model.WebWidgets.Button.Label",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.StringExpression>(),
				false, // Disallow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).Label,  // Getter
				(o,val) => ((WebWidgets.Button)o).Label = ((BridaNia.Model.StringExpression)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.LabelCollectionMetadata, // Use same implementation as Label,
				null, // Default Value
				null, // Value validator
				(loader) => loader.GetString(LabelPropertyMetadata), // Custom Property loader
				(loader, obj, val) => ((WebWidgets.Button)obj).SetLabel((val as BridaNia.Model.StringExpression)) // Custom Property set,
				);
			#endregion // Property: Label
			#region Property: Example
			
			public new static readonly PropertyMetadata ExamplePropertyMetadata = new PropertyMetadata_SS(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.Example",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.BridaNiaType.Text>(),
				true, // Allow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).Example,  // Getter
				(o,val) => ((WebWidgets.Button)o).Example = ((string)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.ExampleCollectionMetadata, // Use same implementation as Example,
				null, // Default Value
				null // Value validator
				);
			#endregion // Property: Example
			#region Property: Width
			
			public new static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata_SS(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.Width",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.BridaNiaType.Text>(),
				true, // Allow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).Width,  // Getter
				(o,val) => ((WebWidgets.Button)o).Width = ((string)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.WidthCollectionMetadata, // Use same implementation as Width,
				null, // Default Value
				null // Value validator
				);
			#endregion // Property: Width
			#region Property: Margin Left
			
			public new static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata_SS(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.MarginLeft",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.BridaNiaType.Text>(),
				true, // Allow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).MarginLeft,  // Getter
				(o,val) => ((WebWidgets.Button)o).MarginLeft = ((string)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.MarginLeftCollectionMetadata, // Use same implementation as MarginLeft,
				null, // Default Value
				null // Value validator
				);
			#endregion // Property: Margin Left
			#region Property: Margin Top
			
			public new static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata_SS(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.MarginTop",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.BridaNiaType.Text>(),
				true, // Allow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).MarginTop,  // Getter
				(o,val) => ((WebWidgets.Button)o).MarginTop = ((string)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.MarginTopCollectionMetadata, // Use same implementation as MarginTop,
				null, // Default Value
				null // Value validator
				);
			#endregion // Property: Margin Top
			#region Property: Effective Width
			
			public new static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata_XX(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.EffectiveWidth",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(),
				false, // Disallow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).EffectiveWidth,  // Getter
				(o,val) => ((WebWidgets.Button)o).EffectiveWidth = ((BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.EffectiveWidthCollectionMetadata, // Use same implementation as EffectiveWidth,
				(o) => ((WebWidgets.Button) o).EffectiveWidthDefaultValue, // Default Value
				null // Value validator
				);
			#endregion // Property: Effective Width
			#region Property: Effective Margin Left
			
			public new static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata_XX(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.EffectiveMarginLeft",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(),
				false, // Disallow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).EffectiveMarginLeft,  // Getter
				(o,val) => ((WebWidgets.Button)o).EffectiveMarginLeft = ((BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.EffectiveMarginLeftCollectionMetadata, // Use same implementation as EffectiveMarginLeft,
				(o) => ((WebWidgets.Button) o).EffectiveMarginLeftDefaultValue, // Default Value
				null // Value validator
				);
			#endregion // Property: Effective Margin Left
			#region Property: Height
			
			public new static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata_SS(
				"ServiceStudio.Model.WebWidgets.AbstractSubmitWidget.Height",
				typeof(Button), // Defined Class
				ClassType.GetClassForValueType<BridaNia.Model.BridaNiaType.Text>(),
				true, // Allow Null Values
				true, // Editable
				
				false, // Check For business dependent changes
				
				false, // Is Read-Only
				false, // Allow Autogeneration
				true, // Identifier is safe

				o => ((WebWidgets.Button)o).Height,  // Getter
				(o,val) => ((WebWidgets.Button)o).Height = ((string)val),  // Setter
				false, // Is Search Key
				false, // Is Unique Identifier
				WebWidgets.Button.HeightCollectionMetadata, // Use same implementation as Height,
				null, // Default Value
				null // Value validator
				);
			#endregion // Property: Height
			
			#endregion // Properties
			
			#region Fields
			
			/// <summary>
			/// Caches access to the On Click
			/// </summary>
			internal WebWidgetEvents.ButtonOnClick _onClick;
			
			#endregion // Fields
			
						
			
			#region XmlConstructor
            /// <summary>
            /// The constructor does no work of its own. Fields are filled in while the element is
            /// read, through the ReadInnerXml overrides.
            /// </summary>
            public Button(XmlReader reader, XmlConstructorFlags flags)
				: base(reader, flags)
			{
			}
            #endregion // XmlConstructor
			
			#region Property Getters
			
			#endregion // Property Getters
			
			#region Overridden
			
			public override bool IsDefault
			{
				// The button counts as default only when the base is default and every local
				// property still holds its initial value. For the size and margin strings that
				// means null; for the two enum properties it means the value returned by their
				// DefaultValue getters.
				get { return base.IsDefault && Example == null && Width == null && MarginLeft == null && MarginTop == null && EffectiveWidth == EffectiveWidthDefaultValue && EffectiveMarginLeft == EffectiveMarginLeftDefaultValue && Height == null; }
			}
			
			public override bool IsStyleRuleBuilderDefault
			{
				// This mixes the style-rule check with the full base IsDefault check, so a base
				// property that is not default also makes the style rule builder non-default.
				get { return base.IsStyleRuleBuilderDefault && base.IsDefault; }
			}
			
			#endregion
			
			#region Method: SetLabel
			/// <summary>	
			/// Changes the Label property of this element.	
			/// </summary>
			public void SetLabel(BridaNia.Model.StringExpression label)
			{
				// The label parameter is a StringExpression, but the property accepts any
				// AbstractExpression. This is the setter that the Label metadata uses when it
				// loads a custom property.
				this.Label = label;   
			}
			#endregion // Method: SetLabel
			
			#region XmlDeserializers
			
			/// <summary>
			/// Each attribute writes straight into its backing field rather than through the
			/// property setter, so loading records no undo step and raises no property change. Any
			/// attribute name not listed here falls through to the base class.
			/// </summary>
			protected override void ReadInnerXmlAttribute(XmlReader reader, int version, XmlConstructorFlags flags)
			{
				switch (reader.Name)
				{
					case "Example":
						this._example = reader.GetStringAttribute();
						break;
					case "Width":
						this._width = reader.GetStringAttribute();
						break;
					case "MarginLeft":
						this._marginLeft = reader.GetStringAttribute();
						break;
					case "MarginTop":
						this._marginTop = reader.GetStringAttribute();
						break;
					case "EffectiveWidth":
						// Enum attributes use the tolerant reader named for unknown names, so a
						// saved value that is not a member of the enum is handled by that helper
						// rather than by a plain enum parse.
						this._effectiveWidth = reader.GetEnumAttributeUnknownNames<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>();
						break;
					case "EffectiveMarginLeft":
						this._effectiveMarginLeft = reader.GetEnumAttributeUnknownNames<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>();
						break;
					case "Height":
						this._height = reader.GetStringAttribute();
						break;
					default:
						base.ReadInnerXmlAttribute(reader, version, flags);
						break;
				}
			}
			
			protected override void ReadInnerXmlElement(XmlReader reader, int version, XmlConstructorFlags flags)
			{
				switch (reader.Name)
				{
					case "OnClick":
						// OnClick is not assigned while the reader is still positioned inside it.
						// The child is built from the reader and the callback runs after its
						// construction, casting the parent back to Button and the child to
						// ButtonOnClick.
						new ServiceStudio.Import.CallbackPostConstructorAction(reader, flags, delegate(AbstractObject parent, ref AbstractObject child)
				{
					// Loading a saved file must attach the OnClick child at most once; a second
					// OnClick element for the same button trips this check instead of silently
					// replacing the first handler.
					DebugExtensions.MustNotBeSet(((WebWidgets.Button)(object)parent).OnClick);
					((WebWidgets.Button)(object)parent).OnClick = (WebWidgetEvents.ButtonOnClick)child;
				});
						break;
					default:
						base.ReadInnerXmlElement(reader, version, flags);
						break;
				}
			}
			
			#endregion // XmlDeserializers
			
			#region Copy From Object
			
			public override AbstractObject CopyFromObject(AbstractObject source, int version, bool moveObjects)
			{
				// Copying is delegated entirely to CopyFromObjectWithId. The version and
				// moveObjects arguments are not used here, and the same instance is returned so
				// calls can be chained.
				this.CopyFromObjectWithId(source);
			
				return this;
			}
			#endregion
			
			#region BridaNiaModel_IObject
			public override global::BridaNia.Model.IObjectSignature BaseInterface
			{
				get { return this; }
			}
			#endregion // BridaNiaModel_IObject
			
			#region TypeSpecializedEquality
			/// <summary>
			/// This method compares for structural equality only two elements of the same type
			/// It should only ever be called by Equals(object) and EqualsWithOption
			/// </summary>
			protected override bool IsEqualTo(object o, StructuralEqualityOptions options)
			{
				if (!base.IsEqualTo(o, options))
					return false;
			
				// The cast is expected to succeed because this method is only meant to compare two
				// elements of the same type, with the base check run first. It compares only the
				// size and margin properties; Label and OnClick are not part of this comparison.
				var other = (Button)o;
				if (this.Example != other.Example)
					return false;
				if (this.Width != other.Width)
					return false;
				if (this.MarginLeft != other.MarginLeft)
					return false;
				if (this.MarginTop != other.MarginTop)
					return false;
				if (this.EffectiveWidth != other.EffectiveWidth)
					return false;
				if (this.EffectiveMarginLeft != other.EffectiveMarginLeft)
					return false;
				if (this.Height != other.Height)
					return false;
			
				return true;
			}
			#endregion // TypeSpecializedEquality
			
			
				
			#region RemovedScopeEntries
			
			/// <summary>
			/// These are scope entry names that the button hides from the scope inherited through
			/// its base classes.
			/// </summary>
			private static string[] _removedEntries = {
				"Label",
			};
			
			///<inheritdoc cref="AbstractObject.RemovedScopeEntries"/>
			public override IEnumerable<string> RemovedScopeEntries
			{
				// "Label" comes first and the base class entries follow, so a subclass gets both
				// sets of removed scope entries.
				get { return _removedEntries.Concat(base.RemovedScopeEntries); }
			}
			
			#endregion // RemovedScopeEntries
		} // class Button
	} // class WebWidgets
} // namespace ServiceStudio.Model

#pragma warning restore 1591
#pragma warning restore 108
#pragma warning restore CS0282 // There is no defined ordering between fields in multiple declarations of partial class or struct
