/*
 * Declares the Comment widget's content check and its kind's property descriptors. The check
 * rejects a missing text value by filling in an error code and message. The kind builds one
 * sequence of descriptors on first use, published ones followed by unpublished ones, and keeps it
 * for later calls through GetAllPropertyDescriptors. Its unpublished metadata is made up of the
 * custom style property alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web;
using BridaNia.Model;

using ServiceStudio.PluginAPI;

using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [SerializeEntity(ModelRule.COPYPASTE)]
        [EAttribute("{36F7ACFF-75D1-4BA0-BAF3-953DDAA1E341}", EntityPersistence.EEntityPersistence.InPlaceMerge)]
        public sealed partial class Comment : WebWidgets.AbstractTopLevelWidget, ICommentWidget, IWidgetWithEditableText
        {
            internal new static class PropertyValidation
            {
                /// <summary>
                /// The value is cast straight to string, so a non-string value throws. A null or
                /// empty string sets GenericError and the required-template message, while
                /// non-empty text leaves both ref outputs as the caller passed them.
                /// columnAttribute is not read.
                /// </summary>
                public static void ContentDataValidation(Object propertyValue, ref string propertyErrorMessage, ref ErrorCode propertyErrorCode, ITableAttribute columnAttribute)
                {
                    string textInput = (string)propertyValue;
                    if (string.IsNullOrEmpty(textInput))
                    {
                        propertyErrorCode = ErrorCode.GenericError;
                        propertyErrorMessage = NamesAndMessagesValidation.RequiredWidgetTemplate;
                        return;
                    }
                }
            }

            [Kind(typeof(Kind), true)]
            public sealed partial class Kind : WebWidgets.AbstractTopLevelWidgetKind<Kind>, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
            {
                private Kind(Guid extensionID, Guid ID) : base(extensionID, ID) {}

                /// <summary>
                /// Null means the sequence has not been built yet; after the first read it holds
                /// the combined query.
                /// </summary>
                private IEnumerable<PropertyDescriptor> allPropertyDescriptors = null;
                private IEnumerable<PropertyDescriptor> AllPropertyDescriptors
                {
                    get
                    {
                        if (allPropertyDescriptors == null)
                        {
                            // The stored value is a deferred LINQ query, not a list, so each
                            // enumeration re-reads the Published and Unpublished pairs, taking the
                            // descriptor (First) of each in that order.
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

                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetUnpublishedPropertyMetadatas()
                {
                    // Yields a single pair, which pairs the shared custom style descriptor with
                    // its metadata.
                    yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                }
            }
        }
    }
}
