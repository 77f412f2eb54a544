/*
 * Lists, for the If widget's kind metadata, the collections an If owns: the metadata collection
 * shared by non-reference widgets, then the If's own branches.
 */
#region Header

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Commands;

#endregion

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {

        [ValidateContainment(true)]
        public sealed partial class If : AbstractTopLevelWidget, IIfWidget
        {
            #region Metadata

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {

                /// <summary>
                /// List of the owned collections' metadata.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    // The getter is an iterator, so each enumeration yields the same two entries
                    // afresh, in this order.
                    get
                    {
                        // Text's kind yields this same entry as its only child collection.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // This branches collection is what sets If apart from Text.
                        yield return If.BranchesCollectionMetadata;
                    }
                }

            } // End of Kind

            #endregion Metadata

        }  // End of If
    }
}
