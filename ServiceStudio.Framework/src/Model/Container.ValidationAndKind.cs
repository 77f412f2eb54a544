/*
 * Declares the Container widget's empty Validation class and its kind's descriptor lists. The kind
 * joins the published and unpublished descriptors into one sequence on first use and returns that
 * cached sequence from GetAllPropertyDescriptors. It reports the names of the unpublished
 * descriptors as the unpublished property keys, leaving out null entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model.UI;
using static BridaNia.RuntimeCommon.Constants;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [SerializeEntity(ModelRule.CONTENT)]
        [EAttribute("{9f7898fa-24b8-4227-8817-B6124FE1DF2C}", EntityPersistence.EEntityPersistence.InPlaceMerge)]
        public sealed partial class Container : WebWidgets.AbstractContainer, IWidgetThatCanSubmit, Interfaces.IContainerWidget
        {
            /// <summary>
            /// The new modifier hides the inherited Validation class, and since this one is empty,
            /// Container.Validation names no validators of its own.
            /// </summary>
            internal new static class Validation
            {
                
            }

            [Kind(typeof(Kind), true)]
            public sealed partial class Kind : WebWidgets.AbstractContainerKind<Kind>
            {
                private Kind (Guid extensionID, Guid ID) : base(extensionID, ID) {}

                private IEnumerable<PropertyDescriptor> allPropertyDescriptors = null;
                private IEnumerable<PropertyDescriptor> AllPropertyDescriptors
                {
                    get
                    {
                        // The field is filled only once, but what it caches is a deferred query,
                        // so the underlying descriptor pairs are read again on every enumeration.
                        if (allPropertyDescriptors == null)
                        {
                            allPropertyDescriptors = (from i in PropertyDescriptors.Published
                                                        select i.First).Concat((from i in PropertyDescriptors.Unpublished
                                                                                select i.First));
                        }

                        return allPropertyDescriptors;
                    }
                }

                protected override IEnumerable<PropertyDescriptor> GetAllPropertyDescriptors()
                {
                    return AllPropertyDescriptors;
                }

                protected override IEnumerable<string> GetUnpublishedPropertyKeys()
                {
                    // Null descriptors are filtered out before Name is read, so a null entry
                    // cannot throw here. For pairs (A, m1), (null, m2), (B, m3) the result is
                    // A.Name then B.Name, and it is computed lazily when enumerated.
                    return PropertyDescriptors.Unpublished.Select(pair => pair.First).Where(it => it != null).Select(descriptor => descriptor.Name);
                }
            }
        }
    }
}
