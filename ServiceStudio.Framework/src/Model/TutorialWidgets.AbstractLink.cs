/*
 * Adds preview refresh and property-descriptor lists to the abstract tutorial link. When a refresh
 * reports that the link's Value was set, the link raises its own preview generation and that of
 * its referers. The list of specific properties holds only the Value descriptor. The full property
 * collection is built once, under a lock on the AbstractLink type, from the inherited list
 * followed by the specific list, and then passed through CustomizePropertiesOrder. A helper maps
 * an object from the match tree's foreign side to its local counterpart.
 */
namespace ServiceStudio.Model
{
  using System;
  using System.Collections.Generic;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.Model.HtmlModel;
  using ServiceStudio.PluginAPI;
  using ServiceStudio.Undo;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.Serialization;

  public static partial class TutorialWidgets
  {
    /// <summary>
    /// Abstract Representation of an Link
    /// </summary>
    public abstract partial class AbstractLink
    {
        /// <summary>
        /// Per-instance caches, each null until its getter first fills it.
        /// </summary>
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;
        #region Refresh state

        #region Value

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
            Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            // The base refresh runs first; the preview bump happens only when wasSet reports that
            // Value was assigned.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(ValuePropertyMetadata))
            {
                // Both generations are raised, so previews of this link and of objects referring
                // to it are rebuilt.
                IncreasePreviewGeneration(ContentObjectChangeType.Self);

                IncreaseReferersPreviewGeneration();
            }
        }

        #endregion Value

        #endregion Refresh state

        #region Properties

        /// <summary>
        /// Gets the properties of the Interface IAbstractLink
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Filled on first read and reused afterwards.
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<IPropertyDescriptor>
                    {
                        ValuePropertyDescriptor,
                    };
                }

                return this.specificProperties;
            }
        }

        /// <summary>
        /// Gets the properties regarding the Widget properties and its interfaces properties. Used to avoid duplicate property descriptors.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock is on the type object, so building the collection is serialised across
                // all AbstractLink instances, not only this one.
                lock (typeof(TutorialWidgets.AbstractLink))
                {
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    // Built once. AddRange copies the entries, so later edits to the source lists
                    // do not reach this collection.
                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<IPropertyDescriptor>();

                        // Inherited descriptors go first and specific ones after, and
                        // CustomizePropertiesOrder then gets the chance to reorder the combined
                        // list.
                        this.propertyCollection.AddRange(this.inheritedProperties);

                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);

                        this.CustomizePropertiesOrder(this.propertyCollection);
                    }

                    return this.propertyCollection;
                }
            }
        }
        #endregion Properties

        private AbstractObject ToLocalObject(AbstractObject obj)
        {
            // Delegates to MatchTree, which translates the foreign object into the matching local
            // one.
            return this.MatchTree.ForeignToLocal(obj);
        }
    }
  }
}
