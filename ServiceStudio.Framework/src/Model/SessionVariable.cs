/*
 * Exposes a session variable through the public ISessionVariable API by forwarding each interface
 * member to the variable's own model members, and supplies the change path for its read-only flag.
 * Setters that receive model objects convert the incoming interface value to the concrete model
 * type with TryCast, passing the name of the property that was set. Collections are adapted rather
 * than returned directly: metadata is wrapped in a sequence view over the Metadata collection, and
 * text resources fall back to an empty sequence when none exist. The read-only flag setter records
 * an undo/redo field change under the write lock, stores the value, and raises a property update,
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Telemetry;
using JetBrains.Annotations;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

using BridaNia.Model.Data;

using BridaNia.ServiceStudio;
using static BridaNia.Model.Enumerations.CultureExtensions;
using TranslationBehavior = BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model {
    public static partial class Variables {
        //------------------------------------------------------------------------------------------

        public sealed partial class SessionVariable : AbstractGlobalVariable, ISessionVariable {

            #region Interface implementation

            string ISessionVariable.CreatedBy {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            global::BridaNia.Model.Types.ITypeSignature ISessionVariable.DataType {
                get { return Type; }
                // The name "DataType" passed to TryCast identifies which interface property
                // received the value; only an AbstractSerializableType can be stored in Type.
                set { Type = this.TryCast<AbstractSerializableType>(value, "DataType"); }
            }

            IExpression ISessionVariable.DefaultValue {
                get { return DefaultValue; }
            }

            void ISessionVariable.SetDefaultValue(string value) {
                SetDefaultValue(value);
            }

            string ISessionVariable.Description {
                get { return Description; }
                set { Description = value; }
            }

            BridaNia.Model.IFolder ISessionVariable.Folder {
                get { return (BridaNia.Model.IFolder)Folder; }
                // Interface folders are cast to AbstractModelFolder before assignment, just as the
                // data type is cast above.
                set { Folder = this.TryCast<AbstractModelFolder>(value, "Folder"); }
            }

            bool ISessionVariable.IsReadOnly {
                // This member is read-only on the interface; the model changes the flag only
                // through SetIsReadOnlySessionVariable below.
                get { return IsReadOnlySessionVariable; }
            }

            string ISessionVariable.LastMergedBy {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime ISessionVariable.LastMergedDate {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string ISessionVariable.LastModifiedBy {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime ISessionVariable.LastModifiedDate {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            string ISessionVariable.Name {
                get { return Name; }
                // Renames go through SetName rather than a plain field or property assignment.
                set { SetName(value); }
            }

            IEnumerable<string> ISessionVariable.TextResourcesIds {
                get { return GetTextResourcesIds(); }
            }

            ISequence<IMetadata> ISessionVariable.Metadata {
                // A new wrapper is built on each get; it receives a lambda that returns Metadata
                // and an identity conversion, c => c, from AbstractMetadata to IMetadata.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            IEnumerable<ITextResource> ISessionVariable.TextResources {
                // When there is no TextResources object, or it has no Resources, callers get an
                // empty sequence instead of null.
                get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            T ISessionVariable.CreateMetadata<T>(string name, string managedBy) {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void ISessionVariable.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // The public Culture enumeration is converted to a CultureInfo with ToCultureInfo
                // before it reaches the model's translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void ISessionVariable.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            public override sealed AbstractGlobalVariableKind AbstractGlobalVariableKind {
                // Every session variable reports the same kind object, the Instance of
                // AbstractGlobalVariableKind<Kind>.
                get { return AbstractGlobalVariableKind<Kind>.Instance; }
            }

            #region Setters

            private void SetIsReadOnlySessionVariable(bool value, SetReason reason) {
                 //create the Undo/Redo action, but only if we are really changing the value
                if (_isReadOnlySessionVariable != value) {
                    // The write lock spans the undo record, the store and the notification;
                    // ExitWriteLock in finally releases it even if one of them throws.
                    EnterWriteLock();
                    try {
                        // The undo action is created before the field is assigned, and it receives
                        // the field getter and setter so the change can be undone.
                        Operations.CreateChangeField(this, _isReadOnlySessionVariableGetter, _isReadOnlySessionVariableSetter, IsReadOnlySessionVariablePropertyDescriptor.PropertyCSharpType);
                        _isReadOnlySessionVariable = value;
                        OnPropertyUpdate(IsReadOnlySessionVariablePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
        }

    } // End of Variables class
    //------------------------------------------------------------------------------------------
} // End of ServiceStudio.Model partial namespace
