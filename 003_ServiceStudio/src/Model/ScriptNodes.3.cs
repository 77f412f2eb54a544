namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        public sealed partial class Pointer : AbstractPointer {
            /// <summary>
            /// Fills in Location only when it still holds the enum's zero value. A location that
            /// was set before this runs is kept as it is.
            /// </summary>
            private void InitializeDefaultValues() {
                if (Location == default(BridaNia.Model.Implementation.Enumerations.PointerLocation)) {
                    Location = LocationDefaultValue;
                }
            }

            /// <summary>
            /// The cast chooses the general IParent constructor, so all parent kinds share one
            /// initialisation path.
            /// </summary>
            public Pointer(AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            public Pointer(AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            public Pointer(NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            /// <summary>
            /// Defaults and OnAfterInit run under the write lock. The finally block releases the
            /// lock even if either call throws.
            /// </summary>
            public Pointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds an object from a key only. It sets no defaults and does not call OnAfterInit.
            /// </summary>
            private Pointer(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            [ModelAPIConstructorAttribute]
            internal Pointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores an undo snapshot. The fields are read in the same order that Serialize
            /// writes them: target, location, text position, folder name, X, Y, custom object kind
            /// name, property value, show-at, hide-at. If you reorder, add or remove a field,
            /// change both methods together, or every value after the change will be read into the
            /// wrong field.
            /// </summary>
            public Pointer(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _target);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<BridaNia.Model.Implementation.Enumerations.PointerLocation>(out _location);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _textPosition);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _folderName);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _targetX);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _targetY);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _customObjectKindName);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read<ServiceStudio.Expressions.AbstractExpression>(out _propertyValue);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read(out _showAt);
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read(out _hideAt);
            }

            /// <summary>
            /// Writes the binary undo form. Each field is written only when the writer asks for its
            /// metadata. The order of these blocks must stay in step with the reader constructor
            /// above.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                // The base state goes first because the reader constructor calls base(reader)
                // before it reads any field of this class.
                base.Serialize(writer);
                if (writer.ShouldSerialize(TargetPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_target);
                }
                if (writer.ShouldSerialize(LocationPropertyMetadata)) {
                    // The location is written as a System.Enum so that the writer uses its enum
                    // path rather than an overload for the underlying integer.
                    writer.Write((System.Enum)_location);
                }
                if (writer.ShouldSerialize(TextPositionPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_textPosition);
                }
                if (writer.ShouldSerialize(FolderNamePropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_folderName);
                }
                if (writer.ShouldSerialize(TargetXPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_targetX);
                }
                if (writer.ShouldSerialize(TargetYPropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_targetY);
                }
                if (writer.ShouldSerialize(CustomObjectKindNamePropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_customObjectKindName);
                }
                if (writer.ShouldSerialize(PropertyValuePropertyMetadata)) {
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_propertyValue);
                }
                if (writer.ShouldSerialize(ShowAtPropertyMetadata)) {
                    // ShowAt and HideAt are nullable ints. A missing step is written as null and
                    // is not turned into zero.
                    writer.Write(_showAt);
                }
                if (writer.ShouldSerialize(HideAtPropertyMetadata)) {
                    writer.Write(_hideAt);
                }
            }

            /// <summary>
            /// Loads the XML form. Plain values are read straight into the backing fields.
            /// Expression values are taken as child elements when present, and otherwise are parsed
            /// later from the attribute string.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                // Assigning the fields directly skips the property setters, so loading does not go
                // through the setter path that ordinary edits use.
                _location = ((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.PointerLocation>(LocationPropertyMetadata);
                _showAt = loader.GetNullableInteger(ShowAtPropertyMetadata);
                _hideAt = loader.GetNullableInteger(HideAtPropertyMetadata);
                // If the expression was not stored as an element, the attribute text is handed to
                // ExecuteDuringLoadOrImport rather than parsed on the spot. The lambda captures
                // the loader, so the loader has to stay readable until the deferred action runs.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TargetPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetTarget(loader.GetString(TargetPropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetTextPosition(loader.GetString(TextPositionPropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetFolderName(loader.GetString(FolderNamePropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TargetXPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetTargetX(loader.GetString(TargetXPropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TargetYPropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetTargetY(loader.GetString(TargetYPropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(CustomObjectKindNamePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetCustomObjectKindName(loader.GetString(CustomObjectKindNamePropertyMetadata));
                    }
                    ));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(PropertyValuePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(new System.Action(() => {
                        SetPropertyValue(loader.GetString(PropertyValuePropertyMetadata));
                    }
                    ));
                }
            }

            /// <summary>
            /// Writes the XML form in the same shape that LoadPropertyAttributes expects: plain
            /// attributes first, then each expression as an element or, failing that, as an
            /// attribute.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // Every attribute is subject to ShouldSave. A value the saver skips is left out of
                // the output, and on load it falls back to whatever the reader returns when the
                // attribute is absent.
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)LocationPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)LocationPropertyMetadata, (System.Enum)_location);
                }
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)ShowAtPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)ShowAtPropertyMetadata, _showAt);
                }
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)HideAtPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)HideAtPropertyMetadata, _hideAt);
                }
                // The attribute is written only when the expression was not already saved as an
                // element, so the same value is never written twice.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TargetPropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)TargetPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)TargetPropertyMetadata, _target);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TextPositionPropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)TextPositionPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)TextPositionPropertyMetadata, _textPosition);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(FolderNamePropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)FolderNamePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)FolderNamePropertyMetadata, _folderName);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TargetXPropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)TargetXPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)TargetXPropertyMetadata, _targetX);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TargetYPropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)TargetYPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)TargetYPropertyMetadata, _targetY);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(CustomObjectKindNamePropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)CustomObjectKindNamePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)CustomObjectKindNamePropertyMetadata, _customObjectKindName);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(PropertyValuePropertyMetadata) && saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)PropertyValuePropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)PropertyValuePropertyMetadata, _propertyValue);
                }
            }

            /// <summary>
            /// Builds the shared accessors, metadata and descriptors once for each type. The order
            /// matters: the metadata fields must be assigned before the descriptors below are
            /// created, because the descriptors take those fields as arguments.
            /// </summary>
            static Pointer() {
                // These accessors read and write the backing fields directly, without the
                // properties, for callers that must avoid property side effects.
                _locationGetter = new System.Func<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation>((ScriptNodes.Pointer obj) => {
                    return obj._location;
                }
                );
                _locationSetter = new System.Action<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation>((ScriptNodes.Pointer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => {
                    obj._location = val;
                }
                );
                _showAtGetter = new System.Func<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj) => {
                    return obj._showAt;
                }
                );
                _showAtSetter = new System.Action<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj, System.Nullable<int> val) => {
                    obj._showAt = val;
                }
                );
                _hideAtGetter = new System.Func<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj) => {
                    return obj._hideAt;
                }
                );
                _hideAtSetter = new System.Action<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj, System.Nullable<int> val) => {
                    obj._hideAt = val;
                }
                );
                TargetPropertyMetadata = new PropertyMetadata("Target", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                LocationPropertyMetadata = new PropertyMetadata("Location", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                TextPositionPropertyMetadata = new PropertyMetadata("TextPosition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                FolderNamePropertyMetadata = new PropertyMetadata("FolderName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                TargetXPropertyMetadata = new PropertyMetadata("TargetX", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                TargetYPropertyMetadata = new PropertyMetadata("TargetY", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                CustomObjectKindNamePropertyMetadata = new PropertyMetadata("CustomObjectKindName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PropertyValuePropertyMetadata = new PropertyMetadata("PropertyValue", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ShowAtPropertyMetadata = new PropertyMetadata("ShowAt", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                HideAtPropertyMetadata = new PropertyMetadata("HideAt", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                _targetGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._target;
                }
                );
                _targetSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._target = val;
                }
                );
                _textPositionGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._textPosition;
                }
                );
                _textPositionSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._textPosition = val;
                }
                );
                _folderNameGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._folderName;
                }
                );
                _folderNameSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._folderName = val;
                }
                );
                _targetXGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._targetX;
                }
                );
                _targetXSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._targetX = val;
                }
                );
                _targetYGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._targetY;
                }
                );
                _targetYSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._targetY = val;
                }
                );
                _customObjectKindNameGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._customObjectKindName;
                }
                );
                _customObjectKindNameSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._customObjectKindName = val;
                }
                );
                _propertyValueGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj._propertyValue;
                }
                );
                _propertyValueSetter = new System.Action<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._propertyValue = val;
                }
                );
                // Each index here must match the index passed to the descriptor for the same
                // property, for example 251 for Target in both places. If the two drift apart, the
                // descriptor will point at another expression slot.
                TargetCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)251, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                TextPositionCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)256, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                FolderNameCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)259, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                TargetXCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)252, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                TargetYCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)253, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                CustomObjectKindNameCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)262, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                PropertyValueCollectionMetadata = new CollectionMetadata((BridaNia.Model.Implementation.CollectionIndex)267, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                // Unlike the field accessors above, these local delegates go through the public
                // properties, so the descriptors see whatever logic those properties apply.
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> targetGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.Target;
                }
                );
                System.Func<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation> locationGetter = new System.Func<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation>((ScriptNodes.Pointer obj) => {
                    return obj.Location;
                }
                );
                System.Action<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation> locationSetter = new System.Action<ScriptNodes.Pointer,BridaNia.Model.Implementation.Enumerations.PointerLocation>((ScriptNodes.Pointer obj, BridaNia.Model.Implementation.Enumerations.PointerLocation val) => {
                    obj.Location = val;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> textPositionGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.TextPosition;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> folderNameGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.FolderName;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> targetXGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.TargetX;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> targetYGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.TargetY;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> customObjectKindNameGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.CustomObjectKindName;
                }
                );
                System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression> propertyValueGetter = new System.Func<ScriptNodes.Pointer,ServiceStudio.Expressions.AbstractExpression>((ScriptNodes.Pointer obj) => {
                    return obj.PropertyValue;
                }
                );
                System.Func<ScriptNodes.Pointer,System.Nullable<int>> showAtGetter = new System.Func<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj) => {
                    return obj.ShowAt;
                }
                );
                System.Action<ScriptNodes.Pointer,System.Nullable<int>> showAtSetter = new System.Action<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj, System.Nullable<int> val) => {
                    obj.ShowAt = val;
                }
                );
                System.Func<ScriptNodes.Pointer,System.Nullable<int>> hideAtGetter = new System.Func<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj) => {
                    return obj.HideAt;
                }
                );
                System.Action<ScriptNodes.Pointer,System.Nullable<int>> hideAtSetter = new System.Action<ScriptNodes.Pointer,System.Nullable<int>>((ScriptNodes.Pointer obj, System.Nullable<int> val) => {
                    obj.HideAt = val;
                }
                );
                // Expression descriptors get a getter but a null setter. Edits therefore do not
                // pass through a plain setter delegate here. The default-value lambda returns
                // null.
                TargetPropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "Target", "Target", "ServiceStudio.Framework/Images/Expression.ico", (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return TargetPropertyMetadata;
                }
                ), targetGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)251, TargetPropertyMetadata, false);
                // Location is the only property whose default lambda returns a real value,
                // LocationDefaultValue, read from the instance. It is the same value that
                // InitializeDefaultValues applies.
                LocationPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ScriptNodes.Pointer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)46, "Location", "Location", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return (object)((ScriptNodes.Pointer)(object)obj).LocationDefaultValue;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return LocationPropertyMetadata;
                }
                ), locationGetter, locationSetter);
                TextPositionPropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "TextPosition", "Text Position", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return TextPositionPropertyMetadata;
                }
                ), textPositionGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)256, TextPositionPropertyMetadata, false);
                FolderNamePropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "FolderName", "Folder Name", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return FolderNamePropertyMetadata;
                }
                ), folderNameGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)259, FolderNamePropertyMetadata, false);
                // The display names are just "X" and "Y", while the internal names stay TargetX
                // and TargetY. Serialization uses the metadata names, not the display text.
                TargetXPropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "TargetX", "X", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return TargetXPropertyMetadata;
                }
                ), targetXGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)252, TargetXPropertyMetadata, false);
                TargetYPropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "TargetY", "Y", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return TargetYPropertyMetadata;
                }
                ), targetYGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)253, TargetYPropertyMetadata, false);
                CustomObjectKindNamePropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "CustomObjectKindName", "Custom Object Kind", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return CustomObjectKindNamePropertyMetadata;
                }
                ), customObjectKindNameGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)262, CustomObjectKindNamePropertyMetadata, false);
                PropertyValuePropertyDescriptor = new ExpressionPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)35, "PropertyValue", "Property Value", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return PropertyValuePropertyMetadata;
                }
                ), propertyValueGetter, null, null, (BridaNia.Model.Implementation.CollectionIndex)267, PropertyValuePropertyMetadata, false);
                // ShowAt and HideAt use a nullable integer descriptor, so clearing the field in
                // the editor stores null rather than zero.
                ShowAtPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)4, "ShowAt", "Show at", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return ShowAtPropertyMetadata;
                }
                ), showAtGetter, showAtSetter);
                HideAtPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<ScriptNodes.Pointer>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)4, "HideAt", "Hide at", (string)null, (string)null, false, false, false, true, true, false, false, new System.Func<ServiceStudio.Model.Interfaces.IObject,object>((ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }
                ), (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), new System.Func<ScriptNodes.Pointer,PropertyMetadata>((ScriptNodes.Pointer o) => {
                    return HideAtPropertyMetadata;
                }
                ), hideAtGetter, hideAtSetter);
            }
        }
    }
}
