/*
 * Adds one boolean property to each entity diagram's property panel that hides or shows the
 * entities' attributes in that diagram. One static descriptor serves every diagram. Its getter and
 * setter key the user setting by the owning eSpace key plus the diagram key, so each diagram keeps
 * its own choice. GetProperties returns the descriptor, and CustomizePropertiesOrder then moves it
 * last.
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
    public class HideAttributesPropertyExtender : AutoRegistryPropertyExtender<HideAttributesPropertyExtender, EntityDiagram>
    {
        internal const string HideAttributesLabel = "Hide entity attributes";
        static PropertyDescriptor HideAttributesPropertyDesc = new HideAttributesPropertyDescriptor(
            new PropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.Boolean,
                HideAttributesLabel, HideAttributesLabel,
                null, null, false, false, true, true, true, false, false, null),
            null,
            (EntityDiagram diagram) => Settings.Instance.ShouldHideEntityAttributes(
                diagram.OwnerESpace.Key.ToString(), diagram.Key.ToString()),
            (EntityDiagram diagram, bool value) =>
            {
                // Updating the stored setting first means ForceViewRefresh redraws with the
                // attributes already hidden or shown.
                Settings.Instance.ToggleEntityAttributesVisibilityInEntityDiagram(
                    diagram.OwnerESpace.Key.ToString(), diagram.Key.ToString());
                diagram.ForceViewRefresh();
            }
        );

        protected override IEnumerable<PropertyDescriptor> GetProperties(EntityDiagram obj, MergeContext mergeContext, bool forFindText)
        {
                yield return HideAttributesPropertyDesc;
        }

        protected override IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(EntityDiagram obj, List<IPropertyDescriptor> properties)
        {
            // This checks against the static instance; the list is reordered in place, and that
            // same list is returned.
            if (properties.Contains(HideAttributesPropertyDesc))
            {
                properties.MoveToEnd(HideAttributesPropertyDesc);
            }


            return properties;
        }
    }
}
