/*
 * Describes a primitive model type as a CLR type paired with a fixed XIF type string, both given
 * at construction. It has no record type, and ExpressionExtensions treats it as text when
 * CSharpType is string.
 */
using System;
using System.Xml.Linq;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class BasicType : Type, IBasicType {
        private readonly string xifType;

        public System.Type CSharpType { get; private set; }

        public override string XifType => xifType;

        public override string XifRecordType => null;

        public BasicType(IExtensionObjectParent parent, System.Type cSharpType, string xifType) : base(parent) {
            CSharpType = cSharpType;
            this.xifType = xifType;
        }

        protected override string TagName => throw new InvalidOperationException();

        public override ExtensionCollectionIndex CollectionIndex => ExtensionCollectionIndex.BasicTypes;
    }
}
