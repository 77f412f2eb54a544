using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceWebBlock: AbstractReferenceWebBlock {
        /// <summary>
        /// Property table for the reference web block kind: each entry pairs a descriptor with the
        /// metadata that goes with it.
        /// </summary>
        public sealed partial class Kind: AbstractReferenceWebBlockKind<Kind> {
        }
    }
}
