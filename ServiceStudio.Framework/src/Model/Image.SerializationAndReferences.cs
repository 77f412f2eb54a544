/*
 * Builds, persists and relinks the Image web widget inside the model tree. Every public
 * constructor for a specific parent type funnels into one that sets the name, fills Undefined enum
 * fields with defaults and runs OnAfterInit under the write lock. State moves through three paths.
 * The binary undo stream is written by Serialize and read back by the IUndoDeserializer
 * constructor. XML attributes go through SavePropertyAttributes and LoadPropertyAttributes, and
 * XML child elements through SaveChildren and InnerLoadChildren. Two references, _actualImage and
 * _attribute, are paired with Previous...Value fields that keep the name of a lost target so
 * Rebind can reattach it after a rename.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    
    using BridaNia.Internal;
    
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    
    using BridaNia.Model.Extensions;
    
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    
    
    using BridaNia.MetaModel;
    
    
    
    public static partial class WebWidgets
    {
        
        public sealed partial class Image : global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage
        {
            /// <summary>
            /// Passed as the CollectionIndex when InnerLoadChildren loads extended-property
            /// children. Saving identifies the same collection through
            /// ExtendedPropertiesCollectionMetadata instead, so both must refer to one collection.
            /// </summary>
            private const ushort ExtendedPropertiesCollectionIndex = 108;

            /// <summary>
            /// Changes only the four enum properties still at Undefined and leaves any other value
            /// alone. Only the parent-based constructors call it, inside the write lock and before
            /// OnAfterInit. OnAfterInit then recomputes EffectiveWidth and EffectiveMarginLeft,
            /// which replaces the defaults set here for those two.
            /// </summary>
            private void InitializeDefaultValues()
			{
				if (Type == ImageType.Undefined) {
					Type = TypeDefaultValue;
				}
				if (Cache == ImageCache.Undefined) {
					Cache = CacheDefaultValue;
				}
				if (EffectiveWidth == EffectiveWidthType.Undefined) {
					EffectiveWidth = EffectiveWidthDefaultValue;
				}
				if (EffectiveMarginLeft == EffectiveMarginLeftType.Undefined) {
					EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
				}
			}


			/// <summary>
			/// This and each following typed-parent overload only cast the parent to
			/// IParent&lt;AbstractTopLevelWidget&gt; and delegate. No per-parent logic runs, so all
			/// of them get identical initialization.
			/// </summary>
			public Image(global::ServiceStudio.Model.Nodes.AbstractWebContentNode parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.AbstractCell parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.AbstractContainer parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.IfBranch parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.ListRecords parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.Link parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.EmailLink parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.Placeholder parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			public Image(global::ServiceStudio.Model.WebWidgets.PlaceholderArgument parent, string name)
				: this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>)parent, name) 
			{}
			
			
			
			/// <summary>
			/// Extended properties are set to an empty sequence before anything else, so later code
			/// never reads null there. SetName, then defaults, then OnAfterInit run inside the
			/// write lock. The finally block releases the lock even if one of them throws.
			/// </summary>
			public Image(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, string name)
				: base(parent) 
			{
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try {
					this.SetName(name);
					InitializeDefaultValues();
					this.OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}
			
			/// <summary>
			/// Base initialization runs first, then the layout cache is recomputed, then GridLayout
			/// is notified. The notification comes after EffectiveWidth and EffectiveMarginLeft
			/// already hold fresh values.
			/// </summary>
			override public void OnAfterInit()
            {
				base.OnAfterInit();
				InvalidateLayoutCacheProperties();
				GridLayout.OnAfterWidgetInit();
			}
			
			/// <summary>
			/// Only gives extended properties an empty sequence. Unlike the other constructors it
			/// sets no name and no defaults, takes no lock and does not call OnAfterInit.
			/// </summary>
			private Image(BridaNia.ObjectKeys.ObjectKey key)
				: base(key) 
			{
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			}
			
			/// <summary>
			/// Same steps and lock discipline as the parent-only constructor, but the caller
			/// supplies the ObjectKey that goes to the base constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal Image(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
				: base(parent, key) 
			{
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try {
					this.SetName(name);
					InitializeDefaultValues();
					this.OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}
										
#region Deserializers            
			/// <summary>
			/// Restores the fields from the undo stream in the same order Serialize writes them.
			/// Any field added or moved in one method must be matched in the other, or every later
			/// read lands on the wrong field.
			/// </summary>
			public Image(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                reader.Read(out this._name);
				reader.Read(out this._label);
				reader.Read(out this._actualImage);
				reader.Read(out this._previousActualImageValue);
				// Enum fields use the generic Read<T> so the stored value comes back as the right
				// enum type.
				reader.Read<ImageType>(out this._type);
				reader.Read(out this._url);
				reader.Read(out this._filename);
				reader.Read<ImageCache>(out this._cache);
				reader.Read(out this._attribute);
				reader.Read(out this._previousAttributeValue);
				reader.Read(out this._entityIdentifier);
				reader.Read(out this._width);
				reader.Read(out this._height);
				reader.Read(out this._style);
				reader.Read(out this._marginLeft);
				reader.Read(out this._marginTop);
				reader.Read<EffectiveWidthType>(out this._effectiveWidth);
				reader.Read<EffectiveMarginLeftType>(out this._effectiveMarginLeft);
				// A null sequence from the reader becomes an empty one, which keeps the invariant
				// set by the constructors that ExtendedProperties is never null.
				reader.Read(out this._extendedProperties);
				if (this._extendedProperties == null) {
					_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				}
			}
			
#endregion
#region Serializers			
            /// <summary>
            /// Base state goes first, then each field in fixed order. A field is written only when
            /// writer.ShouldSerialize accepts its metadata. Extended properties are written through
            /// the ExtendedProperties property, not the backing field.
            /// </summary>
            public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if(writer.ShouldSerialize(NamePropertyMetadata))
                {
					writer.Write(this._name);
				}
				if(writer.ShouldSerialize(LabelPropertyMetadata))
                {
					writer.Write(this._label);
				}
				if(writer.ShouldSerialize(ActualImagePropertyMetadata))
                {
					writer.Write(this._actualImage);
				}
				if(writer.ShouldSerialize(PreviousActualImageValuePropertyMetadata))
                {
					writer.Write(this._previousActualImageValue);
				}
				if(writer.ShouldSerialize(TypePropertyMetadata))
                {
					writer.Write(this._type);
				}
				if(writer.ShouldSerialize(URLPropertyMetadata))
                {
					writer.Write(this._url);
				}
				if(writer.ShouldSerialize(FilenamePropertyMetadata))
                {
					writer.Write(this._filename);
				}
				if(writer.ShouldSerialize(CachePropertyMetadata))
                {
					writer.Write(this._cache);
				}
				if(writer.ShouldSerialize(AttributePropertyMetadata))
                {
					writer.Write(this._attribute);
				}
				if(writer.ShouldSerialize(PreviousAttributeValuePropertyMetadata))
                {
					writer.Write(this._previousAttributeValue);
				}
				if(writer.ShouldSerialize(EntityIdentifierPropertyMetadata))
                {
					writer.Write(this._entityIdentifier);
				}
				if(writer.ShouldSerialize(WidthPropertyMetadata))
                {
					writer.Write(this._width);
				}
				if(writer.ShouldSerialize(HeightPropertyMetadata))
                {
					writer.Write(this._height);
				}
				if(writer.ShouldSerialize(StylePropertyMetadata))
                {
					writer.Write(this._style);
				}
				if(writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
					writer.Write(this._marginLeft);
				}
				if(writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
					writer.Write(this._marginTop);
				}
				if(writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
					writer.Write(this._effectiveWidth);
				}
				if(writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
					writer.Write(this._effectiveMarginLeft);
				}
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))	
				{
					writer.Write(this.ExtendedProperties);
				}
            }			
#endregion
#region Loaders            
			/// <summary>
			/// Plain attributes and references are assigned straight to fields, so setters and
			/// their side effects are skipped. A property that can hold an expression goes one of
			/// two ways. If LoadExpressionOrSQLExpressionAsElement returns false, its string
			/// attribute is applied through its setter later via ExecuteDuringLoadOrImport. If it
			/// returns true, InnerLoadChildren loads it from a child element instead.
			/// </summary>
			public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
                this._name = loader.GetString(NamePropertyMetadata);
				// LoadReference takes this widget as the owner along with the metadata. The
				// matching previous value is read separately on the next line, so a broken
				// reference can keep its remembered name.
				this._actualImage = loader.LoadReference<global::ServiceStudio.Model.AbstractImage>(this, ActualImagePropertyMetadata);
				this._previousActualImageValue = loader.GetPreviousValue(PreviousActualImageValuePropertyMetadata);
				this._type = loader.GetEnum<ImageType>(TypePropertyMetadata);
				this._cache = loader.GetEnum<ImageCache>(CachePropertyMetadata);
				this._attribute = loader.LoadReference<global::ServiceStudio.Model.AbstractEntityAttribute>(this, AttributePropertyMetadata);
				this._previousAttributeValue = loader.GetPreviousValue(PreviousAttributeValuePropertyMetadata);
				this._style = loader.GetString(StylePropertyMetadata);
				this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
				this._marginTop = loader.GetString(MarginTopPropertyMetadata);
				this._effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
				this._effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                // Label, URL, Filename, EntityIdentifier, Width and Height all follow this
                // pattern. They are read as strings here and turned into values only when the
                // deferred setter runs.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetLabel(loader.GetString(LabelPropertyMetadata));
					});
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetURL(loader.GetString(URLPropertyMetadata));
					});
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetFilename(loader.GetString(FilenamePropertyMetadata));
					});
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(EntityIdentifierPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetEntityIdentifier(loader.GetString(EntityIdentifierPropertyMetadata));
					});
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetWidth(loader.GetString(WidthPropertyMetadata));
					});
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => 
                    {
						SetHeight(loader.GetString(HeightPropertyMetadata));
					});
                }
            }
#endregion
#region Savers
			
			/// <summary>
			/// Mirrors LoadPropertyAttributes. Base attributes come first, then plain values and
			/// references. Expression-capable properties are written last, and only when they are
			/// not being saved as elements.
			/// </summary>
			public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                { 
					saver.AddAttribute(NamePropertyMetadata, this._name);
				}
				if (saver.ShouldSave(this, ActualImagePropertyMetadata))
                { 
					// SaveReference gets both the reference metadata and the previous-value
					// metadata. The ternary passes the field through unchanged, including null.
					saver.SaveReference(this, ActualImagePropertyMetadata, PreviousActualImageValuePropertyMetadata, this._actualImage == null ? null : this._actualImage);
				}
				// The previous value is written as an attribute only when there is one and the
				// live reference is null. Example: _actualImage null and _previousActualImageValue
				// set emits the attribute. If both are set, only the SaveReference call above runs
				// for this pair.
				if (saver.ShouldSave(this, PreviousActualImageValuePropertyMetadata) 
							&& this._previousActualImageValue != null && this._actualImage == null) 
				{ 
					saver.AddAttribute(PreviousActualImageValuePropertyMetadata, this._previousActualImageValue);
				}
				if (saver.ShouldSave(this, TypePropertyMetadata))
                { 
					saver.AddAttribute(TypePropertyMetadata, this._type);
				}
				if (saver.ShouldSave(this, CachePropertyMetadata))
                { 
					saver.AddAttribute(CachePropertyMetadata, this._cache);
				}
				if (saver.ShouldSave(this, AttributePropertyMetadata))
                { 
					saver.SaveReference(this, AttributePropertyMetadata, PreviousAttributeValuePropertyMetadata, this._attribute == null ? null : this._attribute);
				}
				if (saver.ShouldSave(this, PreviousAttributeValuePropertyMetadata) 
							&& this._previousAttributeValue != null && this._attribute == null) 
				{ 
					saver.AddAttribute(PreviousAttributeValuePropertyMetadata, this._previousAttributeValue);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata))
                { 
					saver.AddAttribute(StylePropertyMetadata, this._style);
				}
				if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                { 
					saver.AddAttribute(MarginLeftPropertyMetadata, this._marginLeft);
				}
				if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                { 
					saver.AddAttribute(MarginTopPropertyMetadata, this._marginTop);
				}
				if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                { 
					saver.AddAttribute(EffectiveWidthPropertyMetadata, this._effectiveWidth);
				}
				if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                { 
					saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, this._effectiveMarginLeft);
				}
                // The check here uses the same call that SaveChildren uses with the opposite test.
                // Each expression-capable property is therefore written either as an attribute
                // here or as a child element there, never both.
                if(!saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
                    if (saver.ShouldSave(this, LabelPropertyMetadata))
                    { 
						saver.AddAttribute(LabelPropertyMetadata, this._label);
					}
                }
                if(!saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
                    if (saver.ShouldSave(this, URLPropertyMetadata))
                    { 
						saver.AddAttribute(URLPropertyMetadata, this._url);
					}
                }
                if(!saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
                    if (saver.ShouldSave(this, FilenamePropertyMetadata))
                    { 
						saver.AddAttribute(FilenamePropertyMetadata, this._filename);
					}
                }
                if(!saver.SaveExpressionOrSQLExpressionAsElement(EntityIdentifierPropertyMetadata))
                {
                    if (saver.ShouldSave(this, EntityIdentifierPropertyMetadata))
                    { 
						saver.AddAttribute(EntityIdentifierPropertyMetadata, this._entityIdentifier);
					}
                }
                if(!saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
                {
                    if (saver.ShouldSave(this, WidthPropertyMetadata))
                    { 
						saver.AddAttribute(WidthPropertyMetadata, this._width);
					}
                }
                if(!saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
                {
                    if (saver.ShouldSave(this, HeightPropertyMetadata))
                    { 
						saver.AddAttribute(HeightPropertyMetadata, this._height);
					}
                }
			}
			
			/// <summary>
			/// Counterpart of SaveChildren. Each expression-capable property stored as an element
			/// is loaded from the child collection at its descriptor's CollectionIndex. Extended
			/// properties use the constant index, and only when loader.ShouldLoad accepts their
			/// metadata.
			/// </summary>
			protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
					loader.LoadChildren(this, LabelPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
					loader.LoadChildren(this, URLPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
					loader.LoadChildren(this, FilenamePropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(EntityIdentifierPropertyMetadata))
                {
					loader.LoadChildren(this, EntityIdentifierPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
                {
					loader.LoadChildren(this, WidthPropertyDescriptor.CollectionIndex);
				}
				if (loader.LoadExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
                {
					loader.LoadChildren(this, HeightPropertyDescriptor.CollectionIndex);
				}
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                { 
					loader.LoadChildren(this, (CollectionIndex)ExtendedPropertiesCollectionIndex);
				} 
			} 
			
			/// <summary>
			/// Writes element-form properties through the public Label, URL, Filename,
			/// EntityIdentifier, Width and Height properties rather than the fields. The
			/// extended-property collection is passed together with its Count.
			/// </summary>
			public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
                if(saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
                    if (saver.ShouldSave(this, LabelPropertyMetadata))
                    { 
						saver.SaveChild(LabelPropertyMetadata, LabelPropertyDescriptor.CollectionIndex, this.Label);
					}
                }
                if(saver.SaveExpressionOrSQLExpressionAsElement(URLPropertyMetadata))
                {
                    if (saver.ShouldSave(this, URLPropertyMetadata))
                    { 
						saver.SaveChild(URLPropertyMetadata, URLPropertyDescriptor.CollectionIndex, this.URL);
					}
                }
                if(saver.SaveExpressionOrSQLExpressionAsElement(FilenamePropertyMetadata))
                {
                    if (saver.ShouldSave(this, FilenamePropertyMetadata))
                    { 
						saver.SaveChild(FilenamePropertyMetadata, FilenamePropertyDescriptor.CollectionIndex, this.Filename);
					}
                }
                if(saver.SaveExpressionOrSQLExpressionAsElement(EntityIdentifierPropertyMetadata))
                {
                    if (saver.ShouldSave(this, EntityIdentifierPropertyMetadata))
                    { 
						saver.SaveChild(EntityIdentifierPropertyMetadata, EntityIdentifierPropertyDescriptor.CollectionIndex, this.EntityIdentifier);
					}
                }
                if(saver.SaveExpressionOrSQLExpressionAsElement(WidthPropertyMetadata))
                {
                    if (saver.ShouldSave(this, WidthPropertyMetadata))
                    { 
						saver.SaveChild(WidthPropertyMetadata, WidthPropertyDescriptor.CollectionIndex, this.Width);
					}
                }
                if(saver.SaveExpressionOrSQLExpressionAsElement(HeightPropertyMetadata))
                {
                    if (saver.ShouldSave(this, HeightPropertyMetadata))
                    { 
						saver.SaveChild(HeightPropertyMetadata, HeightPropertyDescriptor.CollectionIndex, this.Height);
					}
                }
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                { 
					saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
				} 
			} 			
#endregion
#region Pointer & reference Processing			
			/// <summary>
			/// Only a reference that currently points at previousObject is replaced. The
			/// replacement is cast with as, so a newObject of the wrong type reaches the setter as
			/// null. Both setters receive SetReason.ReferenceReplaced.
			/// </summary>
			public override void ReplaceReferences(global::ServiceStudio.Model.AbstractObject previousObject, global::ServiceStudio.Model.AbstractObject newObject) {
				base.ReplaceReferences(previousObject, newObject);
				if (this._actualImage != null && previousObject == this._actualImage)
                {
					var value = newObject as global::ServiceStudio.Model.AbstractImage;
					this.SetActualImage(value, SetReason.ReferenceReplaced);
				}
				if (this._attribute != null && previousObject == this._attribute)
                {
					var value = newObject as global::ServiceStudio.Model.AbstractEntityAttribute;
					this.SetAttribute(value, SetReason.ReferenceReplaced);
				}
			}
			
			/// <summary>
			/// Clears matching references by writing null straight into the fields, with no setter
			/// and no notification. The debug assertion requires that the owning eSpace is not
			/// tracking changes while this runs.
			/// </summary>
			public override void CleanupReferences(global::ServiceStudio.Model.AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
				if (this._actualImage != null && previousObject == this._actualImage)
                {
					this._actualImage = null;
				}
				if (this._attribute != null && previousObject == this._attribute)
                {
					this._attribute = null;
				}
			}
			
            /// <summary>
            /// A lazy iterator, so it reflects the references at the time of enumeration. Base
            /// references are yielded first, then the image and the attribute, each only when
            /// non-null.
            /// </summary>
            public override IEnumerable<global::ServiceStudio.Model.AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var item in base.ReferedObjects) 
                    {
                        yield return item;
                    }
					if (this._actualImage != null)
                    {
                        yield return this._actualImage;
                    }
					if (this._attribute != null)
                    {
                        yield return this._attribute;
                    }
				}
			}
			
			/// <summary>
			/// Works on each reference that has a stored previous value. It compares the renamed
			/// object's new name to PreviousName, ignoring case. On a match, the reference is
			/// restored and its previous value cleared only if the object has the right type, the
			/// name used in the reference matches too, and both descriptor checks pass. Otherwise
			/// the result becomes false. References whose previous name doesn't match leave the
			/// result unchanged.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(Interfaces.IReferedByName renamedObj) 
			{
				bool allReactivated = true;
				string nameUsedInRef = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				string newName = renamedObj.AsAbstractObject.Name;
								
				// Example: PreviousName is "Logo" and the renamed object is now an AbstractImage
				// named "logo". If the other checks pass, ActualImage is set to it and
				// PreviousActualImageValue is cleared. If the object is not an AbstractImage, the
				// result is false.
				if (this.PreviousActualImageValue != null && StringUtils.EqualsIgnoreCase(newName, this.PreviousActualImageValue.PreviousName)) 
                {
					var reference = renamedObj as global::ServiceStudio.Model.AbstractImage;
					if (reference == null) {
						allReactivated = false;
					} else if (StringUtils.EqualsIgnoreCase(nameUsedInRef, 
									this.PreviousActualImageValue.PreviousNameUsedInReference) && ActualImagePropertyDescriptor.IsValid(this, renamedObj) 
									&& IsValidValueForPropertyRebind(ActualImagePropertyDescriptor, renamedObj)) 
                    {
						this.ActualImage = reference;
						this.PreviousActualImageValue = null;
					} else
						allReactivated = false;
				}
				// The same rebinding steps applied to the entity attribute reference.
				// allReactivated carries over, so a failure on the image stays false here.
				if (this.PreviousAttributeValue != null && StringUtils.EqualsIgnoreCase(newName, this.PreviousAttributeValue.PreviousName)) 
                {
					var reference = renamedObj as global::ServiceStudio.Model.AbstractEntityAttribute;
					if (reference == null) {
						allReactivated = false;
					} else if (StringUtils.EqualsIgnoreCase(nameUsedInRef, 
									this.PreviousAttributeValue.PreviousNameUsedInReference) && AttributePropertyDescriptor.IsValid(this, renamedObj) 
									&& IsValidValueForPropertyRebind(AttributePropertyDescriptor, renamedObj)) 
                    {
						this.Attribute = reference;
						this.PreviousAttributeValue = null;
					} else
						allReactivated = false;
				}
				return allReactivated;
			}
			
			/// <summary>
			/// Yields zero, one or two names, one for each reference that currently has a stored
			/// previous value. The image comes first, then the attribute.
			/// </summary>
			IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					if (this.PreviousActualImageValue != null) 
                    {
						yield return this.PreviousActualImageValue.PreviousName;
					}
					if (this.PreviousAttributeValue != null) 
                    {
						yield return this.PreviousAttributeValue.PreviousName;
					}
				}
			}
#endregion
#region Visitor methods
            /// <summary>
            /// Double dispatch: the visitor's Image-specific Visit overload is chosen from this
            /// sealed override.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }
            
            /// <summary>
            /// Returns the visitor's OnEnter result for this Image, letting the base traversal use
            /// it when walking the widget tree.
            /// </summary>
            protected override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveWidgetVisitor visitor) 
            {
                return visitor.OnEnter(this);
            }
            
            /// <summary>
            /// Called when the recursive traversal leaves this widget. It pairs with
            /// CallOnEnterOfVisitor.
            /// </summary>
            protected override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
#endregion	
			/// <summary>
			/// Always "img", whatever the property values are.
			/// </summary>
			[DebuggerNonUserCode]
			public string HtmlTag 
			{
				[DebuggerNonUserCode]
				get {return "img";}
			}
			/// <summary>
			/// Splits Style on single spaces through SafeSplit, giving one entry per CSS class
			/// name.
			/// </summary>
			[DebuggerNonUserCode]
			public String[] CssClasses
			{
				[DebuggerNonUserCode]
				get {return Style.SafeSplit(' ');}
			}
			/// <summary>
			/// GridLayout adds its CSS properties first. Then the preview texts of Width and Height
			/// are parsed into the same dictionary. A null preview text is replaced with an empty
			/// string before it reaches the parser.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(global::ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
			{
				GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);

				var widthText = Width.TryGetPreviewText(true);
				global::ServiceStudio.Model.HtmlModel.CssParser.ParseWidth(widthText ?? "", dictionary);

				var heightText = Height.TryGetPreviewText(true);
				global::ServiceStudio.Model.HtmlModel.CssParser.ParseHeight(heightText ?? "", dictionary);
			}

			/// <summary>
			/// Overwrites EffectiveWidth and EffectiveMarginLeft with values computed by
			/// GridLayout. OnAfterInit calls it, so construction ends with computed layout values
			/// rather than the defaults set in InitializeDefaultValues.
			/// </summary>
			public void InvalidateLayoutCacheProperties()
			{
				EffectiveWidth = GridLayout.ComputeEffectiveWidth();
				EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
			}
        }
    }
}
