/*
 * Supplies the type descriptor for web block instances placed in emails, and the child collections
 * an email link carries. The Kind object builds EmailWebBlockInstance objects on three paths:
 * loading by key, merging by key, and insertion under a parent widget. It also reports the tag,
 * display and doc names and the software unit class, and it limits the widget to emails. EmailLink
 * only adds collection metadata here.
 */
using System.Collections.Generic;

using BridaNia.ObjectKeys;

using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Email Web Blocks

        public sealed partial class EmailWebBlockInstance : AbstractWebBlockInstance, IEmailWebBlockInstance
        {
            public sealed partial class Kind : AbstractWebBlockInstanceKind<Kind>
            {
                public override string TagName
                {
                    // Prefixes the class name with "WebWidgets.", giving
                    // "WebWidgets.EmailWebBlockInstance"; nameof keeps the tag in step if the
                    // class is renamed.
                    get { return "WebWidgets." + nameof(EmailWebBlockInstance); }
                }
                public override string DisplayName
                {
                    get { return "Web Block"; }
                }

                /// <summary>
                /// Loading and merging both construct the instance from the given key, so it keeps
                /// that identity.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new EmailWebBlockInstance(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new EmailWebBlockInstance(key);
                }
                /// <summary>
                /// Unlike the keyed paths, this builds the instance from the parent and passes null
                /// as the constructor's second argument.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new EmailWebBlockInstance(parent, null);
                }

                public override bool OnlyAllowedInEmail { get { return true; } }
                public override string DocName { get { return "WebBlockWidget"; } }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.EmailWebBlockWidget; }
                }
            }
        }

        #endregion      // Email Web Blocks

        #region Email Link

        public sealed partial class EmailLink : AbstractTopLevelWidget, IEmailLink
        {
            #region CollectionsMetadata

            /// <summary>
            /// Declared new, so it hides the inherited static list rather than extending it. It
            /// yields six collections lazily in this fixed order, with the metadata collection from
            /// AbstractNonReferenceWidget fifth.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> ElementsCollectionMetadata
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                }
            }
            #endregion
        }

        #endregion      // Email Link
    }
}
