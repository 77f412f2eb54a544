/*
 * Adds one boolean property to every entity diagram's property panel that shows or hides attribute
 * types in that diagram. A single static descriptor is shared by all diagrams. Its getter and
 * setter look up a user setting keyed by the owning eSpace's key and the diagram's own key, so
 * each diagram keeps its own choice. GetProperties supplies the descriptor, and
 * CustomizePropertiesOrder then puts it at the end of the panel's list.
 */
using MetaModel = BridaNia.MetaModel;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using static ServiceStudio.Model.Flows;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.UserSettings;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public class DisplayAttributeTypesPropertyExtender :
        AutoRegistryPropertyExtender<DisplayAttributeTypesPropertyExtender, EntityDiagram>
    {
        internal const string ShowAttributeTypesLabel = "Show attribute types";
        static PropertyDescriptor DisplayAttributeTypesPropertyDesc = new DisplayAttributeTypesPropertyDescriptor(
            new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.Boolean,
                ShowAttributeTypesLabel, ShowAttributeTypesLabel,
                null, null, false, false, true, true, true, false, false, null),
            null,
            (EntityDiagram diagram) => Settings.Instance.ShouldDisplayEntityAttributeTypes(
                diagram.OwnerESpace.Key.ToString(), diagram.Key.ToString()),
            (EntityDiagram diagram, bool value) =>
            {
                // The setting is changed before the refresh so that the redrawn diagram reads the
                // new visibility.
                Settings.Instance.ToggleEntityAttributeTypesVisibilityInEntityDiagram(
                    diagram.OwnerESpace.Key.ToString(), diagram.Key.ToString());
                diagram.ForceViewRefresh();
            }
        );

        protected override IEnumerable<PropertyDescriptor> GetProperties(EntityDiagram obj, MergeContext mergeContext,
            bool forFindText)
        {
            yield return DisplayAttributeTypesPropertyDesc;
        }

        protected override IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(EntityDiagram obj,
            List<IPropertyDescriptor> properties)
        {
            // The match is against the static instance, so the move happens only when this
            // extender's descriptor made it into the list; the same list is changed in place and
            // returned.
            if (properties.Contains(DisplayAttributeTypesPropertyDesc))
            {
                properties.MoveToEnd(DisplayAttributeTypesPropertyDesc);
            }

            return properties;
        }
    }
}
