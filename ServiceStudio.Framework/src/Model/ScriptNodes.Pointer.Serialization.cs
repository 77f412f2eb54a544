/*
 * Gives the Pointer script node its constructors and its persistence code: a binary stream used by
 * the undo machinery, plus XML loading and saving. Constructors that receive a parent take the
 * object's write lock, fill in the default Location and then call OnAfterInit; the key-only and
 * deserializing constructors do neither. Binary reading and writing visit the fields in one fixed
 * order, and both sides must keep that order identical. XML loading reads Location, ShowAt and
 * HideAt directly. Expression-valued properties come from child elements or, failing that, from a
 * string attribute applied later through a queued action.
 */
namespace ServiceStudio.Model {
    public static partial class ScriptNodes {
        public sealed partial class Pointer : AbstractPointer {
            /// <summary>
            /// Called only from the parent-taking constructors, inside the write lock, so a node
            /// built under a parent does not keep an unset Location.
            /// </summary>
            private void InitializeDefaultValues() {
                // A Location equal to the enum's zero value is treated as unset and replaced by
                // LocationDefaultValue; any other value is kept as it is.
                if (Location == default(BridaNia.Model.Implementation.Enumerations.PointerLocation)) {
                    Location = LocationDefaultValue;
                }
            }

            /// <summary>
            /// The three typed overloads only cast their parent to IParent&lt;AbstractNode&gt; and
            /// forward, so every parent kind goes through the same locked initialization below.
            /// </summary>
            public Pointer(AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            public Pointer(AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            public Pointer(NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {
            }

            /// <summary>
            /// Main constructor for nodes created under a parent: the default step and OnAfterInit
            /// run together while the write lock is held.
            /// </summary>
            public Pointer(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent) {
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    // Released in finally so that an exception from the default step or
                    // OnAfterInit does not leave the lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds only the base part from a key; unlike the other constructors it neither takes
            /// the lock nor applies defaults or calls OnAfterInit.
            /// </summary>
            private Pointer(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Same steps as the parent constructor, but the caller supplies the object key that
            /// the base class receives.
            /// </summary>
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
            /// Restores a node from an undo stream. Fields are read in exactly the order Serialize
            /// writes them: Target, Location, TextPosition, FolderName, TargetX, TargetY,
            /// CustomObjectKindName, PropertyValue, ShowAt, HideAt. Adding, removing or reordering
            /// a field on one side alone would shift every later read. No lock, defaults or
            /// OnAfterInit are applied here, so Location keeps whatever the stream holds.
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
            /// Writes the base part first, then each field only when the writer's ShouldSerialize
            /// accepts that field's metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(TargetPropertyMetadata)) {
                    // The casts to ISSSerializable and System.Enum choose which Write overload
                    // handles each field; ShowAt and HideAt go through the uncast overload.
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_target);
                }
                if (writer.ShouldSerialize(LocationPropertyMetadata)) {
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
                    writer.Write(_showAt);
                }
                if (writer.ShouldSerialize(HideAtPropertyMetadata)) {
                    writer.Write(_hideAt);
                }
            }

            /// <summary>
            /// Reads this node's XML after the base class has read its own part.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                // Location, ShowAt and HideAt are plain attributes and are assigned to the backing
                // fields directly, without going through setters.
                _location = ((ServiceStudio.Serialization.IObjectSimpleAttributeReader)loader).GetEnum<BridaNia.Model.Implementation.Enumerations.PointerLocation>(LocationPropertyMetadata);
                _showAt = loader.GetNullableInteger(ShowAtPropertyMetadata);
                _hideAt = loader.GetNullableInteger(HideAtPropertyMetadata);
                // Each expression property is first tried as a child element; only when that
                // attempt returns false is the attribute text used.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TargetPropertyMetadata)) {
                    // The string is not applied immediately. An action capturing the loader is
                    // handed to ExecuteDuringLoadOrImport, and when it runs it passes the
                    // attribute text to the matching Set method, here SetTarget. The same pattern
                    // repeats for the six properties below.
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
            /// Mirrors LoadPropertyAttributes: base attributes first, then the three plain
            /// attributes, then each expression property.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // ShouldSave decides for each property whether it is written at all.
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)LocationPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)LocationPropertyMetadata, (System.Enum)_location);
                }
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)ShowAtPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)ShowAtPropertyMetadata, _showAt);
                }
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)HideAtPropertyMetadata)) {
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)HideAtPropertyMetadata, _hideAt);
                }
                // An expression that SaveExpressionOrSQLExpressionAsElement writes as an element
                // is not also written as an attribute. Otherwise the attribute is added only if
                // ShouldSave agrees. Because of short-circuit evaluation, ShouldSave is not
                // consulted once the element form has been saved.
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
        }
    }
}
