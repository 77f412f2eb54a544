using System;

namespace ServiceStudio.Model {
    ///<summary>Action Signature that extends off of the <see cref = "AbstractActionSignatureKind" />
    /// </summary>
    public abstract class AbstractActionSignatureKind<ConcreteKindType> : AbstractActionSignatureKind
                                                                              where ConcreteKindType : AbstractActionSignatureKind<ConcreteKindType>, new() {

        /// <summary>
        /// One shared instance per concrete kind, created on first use of the closed generic type.
        /// This requires a public parameterless constructor.
        /// </summary>
        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractActionSignatureKind() : base() { }
    }
}
