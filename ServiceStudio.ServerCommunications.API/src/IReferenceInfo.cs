/*
 * Contract for a referenceable item's data: key, name, kinds, signature, icon, owning application
 * and status flags.
 */
using ServiceStudio.Common;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using System;
using BridaNia.MetaModel;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IReferenceInfo
    {
        ObjectKey Key { get; set; }

        string Name { get; set; }

        string Kind { get; set; }

        string Description { get; set; }

        Guid SignatureHash { get; set; }

        byte[] SignatureBinary { get; set; }

        /// <summary>
        /// Is_System is an int rather than a bool, so callers compare it against a value instead of
        /// using it directly as a condition.
        /// </summary>
        int Is_System { get; set; }

        string JQueryVersion { get; set; }

        byte[] Icon { get; set; }

        SegmentationKind RuntimeKind { get; set; }

        string ExtensibilityConfiguration { get; set; }

        ObjectKey AppKey { get; set; }

        bool IsOperationStatusOk { get; set; }

        ReferenceKind ReferenceKind { get; set; }

        /// <summary>
        /// These two have no setter, so they are read-only through this interface.
        /// </summary>
        bool IsSystemExtension { get; }
        bool IsMobilePlugin { get; }
    }
}
