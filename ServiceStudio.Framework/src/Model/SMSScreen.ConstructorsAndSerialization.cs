namespace ServiceStudio.Model
{
    using System;

    using C5;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using NRNodes = ServiceStudio.Model.Nodes;
    using BridaNia.MetaModel;
    using ServiceStudio.Common;

    public static partial class Nodes
    {
        public partial class SMSScreen
        {
            /// <summary>
            ///  Adds a parent as a constructor parameter to solve ambiguous calls issues
            /// </summary>
            public SMSScreen(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            ///  Adds a parent as a constructor parameter to avoid ambiguous calls
            /// </summary>
            public SMSScreen(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            ///  Adds a parent as a constructor parameter to avoid ambiguous calls
            /// </summary>
            public SMSScreen(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            ///  Creates the object attributes. It is only used to create attributes for the first time. After that we need to use OnAfterInit.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // Since the default delivery report is System, this branch assigns the same value
                // it tested for.
                if (this.DeliveryReport == SMSDeliveryReportWithInheritance.System)
                    this.DeliveryReport = this.DeliveryReportDefaultValue;
                // A priority of None counts as unset and is replaced by High.
                if (this.Priority == Priority.None)
                    this.Priority = this.PriorityDefaultValue;
            }

            /// <summary>
            ///  Constructor used always when object is created.
            /// </summary>
            /// <param name="parent"> The parent of the object </param>
            /// <param name="name"> The initial name </param>
            public SMSScreen(IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                // The field is set to the empty placeholder before anything runs under the lock,
                // because OnAfterInit sets permissions and expects a non-null collection.
                this._permissions = Collections.EmptyCollection<Permission>();
                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            ///  Sets the default permissions for the Object
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                // The base OnAfterInit runs first, so base initialization is complete before the
                // default permissions are added.
                ModelExtensions.SetAllDefaultPermissions(this);
            }

            /// <summary>
            ///  Constructor created for Serialization purposes. Should not be used.
            /// </summary>
            private SMSScreen(ObjectKey key)
                : base(key)
            {
                // This constructor assigns no defaults and takes no lock, leaving the fields for
                // the loaders to fill.
                this._permissions = Collections.EmptyCollection<Permission>();
            }

            /// <summary>
            ///  Constructor used always when object is deserialized.
            /// </summary>
            /// <param name="parent"> The parent of the object </param>
            /// <param name="key"> The key for the model object relational table </param>
            /// <param name="name"> The saved name </param>
            [ModelAPIConstructor]
            internal SMSScreen(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                this._permissions = Collections.EmptyCollection<Permission>();
                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
                        
            /// <summary>
            /// The fields are read in a fixed order: frequent destination, delivery report,
            /// priority, permissions. The writer must use that same order.
            /// </summary>
            public SMSScreen(IUndoDeserializer reader)
                : base(reader)
            {
                reader.Read(out this._isFrequentDestination);
                reader.Read(out this._deliveryReport);
                reader.Read(out this._priority);
                this._permissions = Collections.EmptyCollection<Permission>();
                reader.Read(out this._permissions);
                // A null read for permissions falls back to the empty placeholder, so the field is
                // never null after this constructor.
                if (this._permissions == null)
                {
                    this._permissions = Collections.EmptyCollection<Permission>();
                }
             }

            private void ExtraSerialize(IBinarySerializer writer)
            {
                this.SerializePermissions(writer);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                // Each value is written only when the writer asks for it, so reading the data back
                // depends on the same ShouldSerialize decisions being made.
                base.Serialize(writer);

                if (writer.ShouldSerialize(IsFrequentDestinationPropertyMetadata))
                    writer.Write(this._isFrequentDestination);
                if (writer.ShouldSerialize(DeliveryReportPropertyMetadata))
                    writer.Write(this._deliveryReport);
                if (writer.ShouldSerialize(PriorityPropertyMetadata))
                    writer.Write(this._priority);
                if (writer.ShouldSerialize(PermissionsCollectionMetadata))
                    writer.Write(this.Permissions);
                this.ExtraSerialize(writer);
            }

            public
            override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // These are assigned straight to the fields, which bypasses the setters along with
                // their undo recording and change notification.
                this._isFrequentDestination = loader.GetBoolean(IsFrequentDestinationPropertyMetadata);
                this._deliveryReport = loader.GetEnum<SMSDeliveryReportWithInheritance>(DeliveryReportPropertyMetadata);
                this._priority = loader.GetEnum<Priority>(PriorityPropertyMetadata);
            }

            public
            override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, IsFrequentDestinationPropertyMetadata))
                    saver.AddAttribute(IsFrequentDestinationPropertyMetadata, this._isFrequentDestination);
                if (saver.ShouldSave(this, DeliveryReportPropertyMetadata))
                    saver.AddAttribute(DeliveryReportPropertyMetadata, this._deliveryReport);
                if (saver.ShouldSave(this, PriorityPropertyMetadata))
                    saver.AddAttribute(PriorityPropertyMetadata, this._priority);                
            }
        }
    }
}
