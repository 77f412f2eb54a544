/*
 * Fixes the documentation name and summary flag for static record attribute value kinds, and gives
 * each concrete kind type its own static Instance.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractStaticRecordAttributeValueKind : AbstractAttributeValueKind
    {
        public override string DocName => "StaticRecordAttributeValue";
        public override bool DocSummary => true;
    }

    public abstract class AbstractStaticRecordAttributeValueKind<ConcreteKindType> : AbstractStaticRecordAttributeValueKind where ConcreteKindType : AbstractStaticRecordAttributeValueKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        /// <summary>
        /// Runs once per closed generic type, so each ConcreteKindType gets a separate Instance.
        /// </summary>
        static AbstractStaticRecordAttributeValueKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
