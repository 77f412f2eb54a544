/*
 * Holds the description of one reference in public fields that callers read and write directly.
 * The fields are filled one by one by the full constructor, copied from a ReferenceableModule DTO,
 * or left at their defaults by the parameterless constructor. Clone rebuilds the object through
 * the full constructor, so a new field must be added to that constructor and to Clone, or copies
 * will lose it. IsMobilePlugin is worked out again on each read from RuntimeKind and
 * ExtensibilityConfiguration, and is never stored.
 */
using System;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.MetaModel.Enumerations;

namespace BridaNia.Communication.ServiceCenter {
    /// <summary>
    /// Every field is serialized with the object, including the SignatureBinary and Icon byte
    /// arrays.
    /// </summary>
    [Serializable]
    public class ReferenceInfo : ICloneable {
        public string Key;
        public string Name;
        public string Kind;
        public string Description;
        public Guid SignatureHash;
        public byte[] SignatureBinary;
        public int Is_Broken;
        public int Is_Outdated;
        public int Is_System;
        public string JQueryVersion;
        public byte[] Icon;
        public SegmentationKind RuntimeKind;
        public string ExtensibilityConfiguration;
        public string AppKey;

        /// <summary>
        /// True only for a mobile runtime kind whose extensibility configuration text contains the
        /// literal kind="plugin-kit". A null configuration gives false.
        /// </summary>
        public bool IsMobilePlugin {
            get {
                var isMobile =
                    RuntimeKind.IsMobile();
                
                // The runtime-kind check runs first, so the configuration text is never read for
                // other kinds.
                if(!isMobile) return false;
                var extensibilityConfiguration = ExtensibilityConfiguration;

                if (extensibilityConfiguration == null) return false;

                // String.Contains is ordinal and case-sensitive, so kind='plugin-kit' with single
                // quotes, or KIND="plugin-kit", gives false.
                return extensibilityConfiguration.Contains("kind=\"plugin-kit\"");
            }
        }

        /// <summary>
        /// Leaves the strings and arrays null, SignatureHash as Guid.Empty, the three Is_ flags at
        /// 0, and RuntimeKind at its default value.
        /// </summary>
        public ReferenceInfo() {}

        public ReferenceInfo(
            string key, 
            string name, 
            string kind, 
            string description,
            Guid signatureHash,
            byte[] signatureBinary,
            int is_Broken,
            int is_Outdated,
            int is_System,
            string jQueryVersion,
            byte[] icon,
            SegmentationKind runtimeKind,
            string extensibilityConfiguration,
            string appKey
        ) {
            this.Key = key;
            this.Name = name;
            this.Kind = kind;
            this.Description = description;
            this.SignatureHash = signatureHash;
            this.SignatureBinary = signatureBinary;
            this.Is_Broken = is_Broken;
            this.Is_Outdated = is_Outdated;
            this.Is_System = is_System;
            this.JQueryVersion = jQueryVersion;
            this.Icon = icon;
            this.RuntimeKind = runtimeKind;
            this.ExtensibilityConfiguration = extensibilityConfiguration;
            this.AppKey = appKey;
        }
        
        /// <summary>
        /// Is_Broken, Is_Outdated, Is_System and Icon are not set by this constructor and keep
        /// their defaults (0 and null). SignatureBinary is null when the module has no signature.
        /// </summary>
        public ReferenceInfo(ReferenceableModule reference) {
            this.Key = reference.Key;
            this.Name = reference.Name;
            this.Kind = reference.Kind;
            this.Description = reference.Description;
            this.SignatureHash = reference.SignatureHash;
            // The null-conditional keeps a module without a ModuleSignature from throwing, but a
            // null reference argument still throws on the first read of reference.Key.
            this.SignatureBinary = reference.ModuleSignature?.Signature;
            this.JQueryVersion = reference.JQueryVersion;
            this.RuntimeKind = reference.RuntimeKind;
            this.ExtensibilityConfiguration = reference.ExtensibilityConfiguration;
            this.AppKey = reference.ApplicationKey;
        }

        /// <summary>
        /// Shallow copy. SignatureBinary and Icon are array references shared with the original.
        /// </summary>
        public object Clone()
            {
                // The fourteen arguments are positional and must follow the constructor's
                // parameter order, because swapping two strings such as Name and Kind would still
                // compile.
                return new ReferenceInfo(
                    this.Key,
                    this.Name,
                    this.Kind,
                    this.Description,
                    this.SignatureHash,
                    this.SignatureBinary,
                    this.Is_Broken,
                    this.Is_Outdated,
                    this.Is_System,
                    this.JQueryVersion,
                    this.Icon,
                    this.RuntimeKind,
                    this.ExtensibilityConfiguration,
                    this.AppKey
                    );
            }

        /// <summary>
        /// Returns Name as it is, so an instance with no Name gives null.
        /// </summary>
        public override string ToString() {
            return this.Name;
        }
    }
}
