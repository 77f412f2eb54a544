namespace ServiceStudio.Model {
    ///<summary>An attribute that extends off of the <see cref = "AbstractAttributeKind" />
    /// </summary>
    public abstract class AbstractAttributeKind<ConcreteKindType> : AbstractAttributeKind
                 where ConcreteKindType : AbstractAttributeKind<ConcreteKindType>, new() {

        /// <summary>
        /// Singleton for each concrete attribute kind, built through its parameterless constructor.
        /// </summary>
        public static readonly ConcreteKindType Instance =
            new ConcreteKindType();

        protected AbstractAttributeKind() : base() { }
    }
}
