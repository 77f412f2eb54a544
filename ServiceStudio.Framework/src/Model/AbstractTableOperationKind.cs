/*
 * Limits table operation kinds to data table parents, keeps them out of the tree and out of root
 * imports, and gives each concrete kind type a static Instance.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractTableOperationKind : AbstractObjectKind
    {
        /// <summary>
        /// The base check runs first, and only if it passes is parentKind compared with the data
        /// table kind's Instance, so any other parent yields false.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return BaseIsAllowedInKind(parentKind) && parentKind == AbstractDataTableKind<DataTable.Kind>.Instance;
        }
        protected override string ESpaceTreeFolder => "Table Operations";
        protected override bool DisallowImportFromIfRoot => true;
        public override bool IsShownInESpaceTree => false;
    }

    public abstract class AbstractTableOperationKind<ConcreteKindType> : AbstractTableOperationKind where ConcreteKindType : AbstractTableOperationKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractTableOperationKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
