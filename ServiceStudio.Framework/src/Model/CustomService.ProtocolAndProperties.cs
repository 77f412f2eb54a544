/*
 * Gives CustomService its factory, protocol flags and name lookups over its properties and
 * resource children. Properties are kept in two lists, m_properties and visibleProperties, each
 * searched linearly by name, with -1 or null for no match. Adding and removing children dispatch
 * on runtime type: resources take their own path and every other child falls back to the common
 * child handling of AbstractObject. The CustomClient part forwards its interface folder to Folder
 * and fixes its metrics id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Exceptions;


namespace ServiceStudio.Model
{
    public partial class CustomService : AbstractObject, BridaNia.Model.Logic.Integrations.IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Integrations.IService, ServiceStudio.PluginAPI.Model.Integration.ICustomService, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Protocol turns the string from wrf(Kind) back into these members with Enum.Parse, so
        /// each member name must equal that string exactly; IsRest and IsWsdl hand each member to
        /// raq() for their lookups.
        /// </summary>
        public enum ProtocolEnum
        {
            Rest,
            WSDL
        }

        /// <summary>
        /// A null, empty or whitespace-only name throws NullOrEmptyNameException before any key is
        /// made, so a failed call leaves parent untouched; otherwise the service gets a key from
        /// Autoname.arvn() and SetupAndAddElement adds it to parent and returns it.
        /// </summary>
        public static CustomService Create(string name, Module parent)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new NullOrEmptyNameException();
            }
            StringId key = Autoname.arvn();
            return parent.SetupAndAddElement(new CustomService(key, name, parent));
        }

        public bool IsRest
        {
            get
            {
                return GetAsBoolean(ProtocolEnum.Rest.raq());
            }
        }

        public bool IsWsdl
        {
            get
            {
                return GetAsBoolean(ProtocolEnum.WSDL.raq());
            }
        }

        public int PropertyCount
        {
            get
            {
                return ovy.Count;
            }
        }

        /// <summary>
        /// Returns null when wrf(Kind) gives null; otherwise Enum.Parse matches case-sensitively,
        /// so "WSDL" gives ProtocolEnum.WSDL while "Wsdl", or any other non-numeric string that
        /// names no member, throws ArgumentException.
        /// </summary>
        public ProtocolEnum? Protocol
        {
            get
            {
                string protocolName = wrf(Kind);
                if (protocolName == null)
                {
                    return null;
                }
                return (ProtocolEnum?)Enum.Parse(typeof(ProtocolEnum), protocolName);
            }
        }

        public void AddChild(AbstractObject child)
        {
            if (child is CustomResource)
            {
                mcq((CustomResource)child);
            }
            else
            {
                base.DoAddCommonChild(child);
            }
        }

        /// <summary>
        /// Type order picks the path: resources go to mwt, properties to RemoveProperty, and
        /// anything else to the common removal of the base class.
        /// </summary>
        public void RemoveChild(AbstractObject child)
        {
            if (child is CustomResource)
            {
                mwt((CustomResource)child);
            }
            else if (child is CustomProperty)
            {
                RemoveProperty((CustomProperty)child);
            }
            else
            {
                base.DoRemoveCommonChild(child);
            }
        }

        /// <summary>
        /// The index is read before m_properties.Remove shifts later entries down; the metadata
        /// removal runs inside Undo.yvy.DoUnitOfWork, and the list removal follows outside it.
        /// </summary>
        private void RemoveProperty(CustomProperty uin)
        {
            int indexInParent = m_properties.IndexOf(uin);
            Undo.yvy.DoUnitOfWork(delegate {
                ((C5.IList<AbstractMetadata>)uin.Metadata).RemoveAt(indexInParent);
            });
            m_properties.Remove(uin);
        }

        /// <summary>
        /// A null or empty name returns -1 without scanning; otherwise the first exact,
        /// case-sensitive match wins, so with two properties named "url" at 2 and 5 the result is
        /// 2.
        /// </summary>
        public int GetPropertyIndexByName(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                for (int i = 0; i < m_properties.Count; ++i)
                {
                    if (m_properties[i].Name == propertyName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public CustomProperty GetProperty(int i)
        {
            return (CustomProperty)m_properties[i];
        }

        public bool HasProperties
        {
            get
            {
                return PropertyCount > 0;
            }
        }

        public bool GenerateXmlAttribute
        {
            get
            {
                return GetAsBoolean("GenerateXmlAttribute");
            }
        }

        /// <summary>
        /// The index is into visibleProperties, not m_properties, and -1 becomes null.
        /// </summary>
        public CustomProperty GetVisibleProperty(string propertyName)
        {
            int index = GetVisiblePropertyIndex(propertyName);
            if (index == -1)
            {
                return null;
            }
            return (CustomProperty)visibleProperties[index];
        }

        /// <summary>
        /// There is no null guard: a null name matches the first visible property whose Name is
        /// null, since string == treats two nulls as equal.
        /// </summary>
        public int GetVisiblePropertyIndex(string propertyName)
        {
            for (int i = 0; i < visibleProperties.Count; ++i)
            {
                if (((CustomProperty)visibleProperties[i]).Name == propertyName)
                {
                    return i;
                }
            }
            return -1;
        }

        public CustomResource MethodEnumerator(int i)
        {
            return methods[i];
        }

        /// <summary>
        /// "url" and "namespace" are enabled only when the matching create parameter exists on this
        /// service and reads true; a blank name counts as enabled; any other name is enabled when
        /// some entry in m_properties has exactly that name.
        /// </summary>
        internal bool IsPropertyEnabled(CustomProperty uin)
        {
            if (uin.Name == "url")
            {
                BridaNia.Model.Logic.Property flag = FindProperty(BridaNia.Model.Logic.CreateParameters.CustomService.Url());
                return flag != null && GetAsBoolean(flag);
            }
            if (uin.Name == "namespace")
            {
                BridaNia.Model.Logic.Property flag = FindProperty(BridaNia.Model.Logic.CreateParameters.CustomService.Namespace());
                return flag != null && GetAsBoolean(flag);
            }
            string propertyName = uin.Name;
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return true;
            }
            return m_properties.Any((CustomProperty p) => {
                return p.Name == propertyName;
            });
        }

        /// <summary>
        /// Same outcome as IsPropertyEnabled, except that for "url" and "namespace" GetAsBoolean
        /// reads the create parameter directly, without a FindProperty check first.
        /// </summary>
        internal bool IsPropertySet(CustomProperty uin)
        {
            if (uin.Name == "url")
            {
                return GetAsBoolean(BridaNia.Model.Logic.CreateParameters.CustomService.Url());
            }
            if (uin.Name == "namespace")
            {
                return GetAsBoolean(BridaNia.Model.Logic.CreateParameters.CustomService.Namespace());
            }
            string propertyName = uin.Name;
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return true;
            }
            return m_properties.Any((CustomProperty p) => {
                return p.Name == propertyName;
            });
        }

        /// <summary>
        /// Lazy iterator: matches in m_properties come first in list order, then matches in
        /// Metadata. Each match is cast to CollectionMetadata, so a Type whose instances are not
        /// CollectionMetadata throws InvalidCastException during enumeration.
        /// </summary>
        public IEnumerable<CollectionMetadata> EnumCollectionProperties<Type>()
        {
            for (int i = 0; i < m_properties.Count; ++i)
            {
                if (m_properties[i] is Type)
                {
                    yield return (CollectionMetadata)m_properties[i];
                }
            }
            foreach (AtomicMetadata metadata in Metadata)
            {
                if (metadata is Type)
                {
                    yield return (CollectionMetadata)metadata;
                }
            }
        }
    }

    // Moved from CustomClient.Fields.cs: members of another generator design (overrides with no base member, an ICustomClient.Folder the interface lacks).
    public partial class CustomClient
    {
        public override IExpressionTypeResolver ExpressionTypeResolver { get; set; }

        /// <summary>
        /// Interface callers read and write the same Folder as callers of the class.
        /// </summary>
        AbstractModelFolder ICustomClient.Folder
        {
            get { return Folder; }
            set { Folder = value; }
        }

        /// <summary>
        /// Every client reports the same metrics id from Metrics.Snapshot, whatever its own state.
        /// </summary>
        public override string DefaultMetricsId { get { return Metrics.Snapshot.NonConditionalMetricsId; } }
    }
}
