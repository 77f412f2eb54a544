/*
 * Gives a read-only view of a public element record, parsing its kind, key and two signature
 * hashes into typed values on each read.
 */
using System;
using BridaNia.Model.Applications;
using BridaNia.Model.PackageManager.Solutions;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {

    internal class ReferencedElement : IReferencedElement {

        private readonly PublicElement_Schema3 elementInfo;

        public ReferencedElement(PublicElement_Schema3 elementInfo) {
            this.elementInfo = elementInfo;
        }

        public string Name => elementInfo.Name;

        /// <summary>
        /// Unparseable kinds map to ElementKind.Unknown rather than throwing.
        /// </summary>
        public ElementKind Kind => Enum.TryParse(elementInfo.Kind, out ElementKind result) ? result : ElementKind.Unknown;

        public IKey Key => KeyServices.ParseKey(elementInfo.Key);

        /// <summary>
        /// The Guid constructor throws if the stored hash isn't in a form it accepts.
        /// </summary>
        public Guid FullSignatureHash => new Guid(elementInfo.FullSignatureHash);

        public Guid CompatibilitySignatureHash => new Guid(elementInfo.CompatibilitySignatureHash);

        private static IKeyServices KeyServices => ServicesProvider.Instance.GetService<IKeyServices>();

    }

}
