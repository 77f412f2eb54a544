/*
 * Declares the custom placeholder widget's empty property validation class and its kind. The kind
 * adds only the list of unpublished property keys, which it takes from the Unpublished descriptor
 * pairs by dropping null descriptors and keeping each remaining descriptor's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.Model;

using ServiceStudio.Serialization;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using C5;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [SerializeEntity(ModelRule.ALLSCOPES)]
        [EAttribute("{500c65be-489a-4ead-861a-f369314527fd}", EntityPersistence.EEntityPersistence.Overridden)]
        public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, ITopLevelWebWidgetParent, IWebCustomPlaceholderWidget
        {
            /// <summary>
            /// The new modifier hides the inherited PropertyValidation class with an empty one, so
            /// no property validators are declared under that name here.
            /// </summary>
            internal new static class PropertyValidation {}

            [Kind(typeof(Kind), true)]
            public sealed partial class Kind : AbstractServerWebWidgetKind<Kind>
            {
                private Kind(Guid extensionID, Guid ID) : base(extensionID, ID)
                {
                }
                
                protected override IEnumerable<string> GetUnpublishedPropertyKeys()
                {
                    // Skipping null descriptors keeps Name from being read on null, and the names
                    // come out in the order of the Unpublished pairs.
                    return PropertyDescriptors.Unpublished.Select(pair => pair.First).Where(it => it != null).Select(descriptor => descriptor.Name);
                }
            }
        }
    }
}
