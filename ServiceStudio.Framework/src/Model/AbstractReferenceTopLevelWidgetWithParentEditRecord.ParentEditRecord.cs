/*
 * Supplies the property descriptor list shared by every instance of this abstract widget class and
 * its subclasses, plus a ParentEditRecord member that holds no value. The combined list is built
 * once, under a lock on the type. It is the empty inherited list followed by the single
 * ExtendedProperties descriptor, reordered by CustomizePropertiesOrder, and later reads return
 * that same cached list. ParentEditRecord reads as null and discards assignments, yet is reported
 * as visible to the user.
 */
using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using BridaNia.Model.Internal;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using Enumerations = BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        /// <summary>
        /// An object of one of the following sub-classes:
        /// <list type="bullet">
        /// <item>ReferenceWebBlockInstance,</item>
        /// <item>ReferenceWidgetGroup.</item>
        /// </list>
        /// </summary>
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecord : AbstractReferenceTopLevelWidget, IAbstractTopLevelWidgetWithParentEditRecord
        {
            /// <summary>
            /// These lists are static, so they are shared by all instances and all subclasses; each
            /// stays null until its property is first read.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached result of PropertyCollection, filled on the first read and returned unchanged
            /// to every later caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor> {
                                                                               new ChildrenWrapperPropertyDescriptor (BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
                                                                           };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type object keeps two threads reading for the first time from
                    // both building and filling the shared list.
                    lock (typeof (AbstractReferenceTopLevelWidgetWithParentEditRecord)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor> ();
                        }

                        // Built only on the first call; because the inherited list is empty here,
                        // the result is just the ExtendedProperties descriptor after reordering.
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor> ();
                            propertyCollection.AddRange (inheritedProperties);
                            propertyCollection.AddRange (SpecificPropertyCollection);
                            // Reordering happens once before caching, so every caller sees the
                            // customised order.
                            CustomizePropertiesOrder (propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }


            #region IWidgetWithParentEditRecordAndValidation Members

            #region ParentEditRecord Property

            /// <summary>
            /// The getter returns null and the setter drops its value, so a read after any
            /// assignment still yields null.
            /// </summary>
            public IValidationWidget ParentEditRecord {
                get {
                    return null;
                }

                set { }
            }

            public bool ParentEditRecordPropertyIsUserVisible {
                get {
                    return true;
                }
            }

            #endregion

            #endregion

            #region GetPropertyValue

            /// <summary>
            /// Maps an object through MatchTree.ForeignToLocal to its local counterpart.
            /// </summary>
            private AbstractObject GetLocalObject(AbstractObject obj) {
                return MatchTree.ForeignToLocal(obj);
            }
            #endregion
        }
    }
}
