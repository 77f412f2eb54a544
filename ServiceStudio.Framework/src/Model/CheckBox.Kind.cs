/*
 * Describes the CheckBox widget's kind. A static constructor loads the shared icon once. Two
 * factory overrides build CheckBox objects from an ObjectKey, one when loading and one when
 * merging. Property getters report the software unit class, the runtime properties a CheckBox
 * exposes and the child collections it owns.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CheckBox
        {
            /// <summary>
            /// Kind class - serves as a type for instances of this class
            /// </summary>
            public new sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.CheckBox.Kind>
            {
                /// <summary>
                /// Assigned only in the static constructor below, so every read through Icon
                /// returns the same object once the type has been initialised.
                /// </summary>
                private static readonly Icon _icon;
                #region Object Kind interface members

                /// <inheritdoc />
                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// Called when a stored object is loaded; the new CheckBox takes the given key as
                /// its identity.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new CheckBox(key);
                }

                /// <summary>
                /// Builds the object the same way as the loading path, so a loaded CheckBox and a
                /// merged CheckBox differ only in which path asked for them.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new CheckBox(key);
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.CheckBox;
                    }
                }

                #endregion

                #region Widget Kind interface members

                #endregion

                #region MSDN help docs

                #endregion

                #region Software Unit related members

                #endregion

                #region Metadata and Properties

                /// <inheritdoc />
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Each triplet is a name, a flag and a type name; Id and Checked carry
                        // true, while Valid and ValidationMessage carry false. This is an
                        // iterator, so each enumeration yields these four entries again in this
                        // order.
                        yield return Triplet.Create("Valid", false, "Boolean");
                        yield return Triplet.Create("ValidationMessage", false, "Text");
                        yield return Triplet.Create("Id", true, "Text");
                        yield return Triplet.Create("Checked", true, "Boolean");
                    }
                }

                /// <inheritdoc />
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Combines this widget's own metadata collection with ExtendedProperties
                        // from the edit-record base and OnChange from the validation base.
                        yield return WebWidgets.CheckBox.MetadataCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                    }
                }

                #endregion

                /// <summary>
                /// Runs once, before the type is first used, and turns the image path into the Icon
                /// that the Icon property returns.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/CheckBox.ico".ToIcon();
                }
            }
        }
    }
}
