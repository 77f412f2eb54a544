/*
 * Models a database-backed entity: a named record type with table and database names, an ordered
 * list of EntityAttribute children, and one of those children chosen as the identifier. Load and
 * the save methods map all of this to an Entity XML element, storing the attributes as child
 * elements and the identifier as a PrimaryKey attribute that holds the identifier's key.
 * CreateAttribute adds a new attribute only after the parent has checked that its key is not
 * already used.
 */
using System.Collections;
using System.Xml.Linq;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class Entity : NamedRecordType, IEntity {
        private readonly IdentifierType identifierType;

        public string TableOrViewDefaultName { get; set; }
        public string LogicalDatabase { get; set; }
        public IEntityAttribute IdentifierAttribute { get; set; }
        public bool ConvertDefaultValueToFromNullInDatabase { get; set; }

        /// <summary>
        /// An entity's XIF type is its own serialized key, and IdentifierTypeXifName puts "bt" in
        /// front of the same text.
        /// </summary>
        public override string XifType => ObjectKey.SerializeToString(false);

        public override string XifRecordType => null;

        private readonly Sequence<IEntityAttribute, EntityAttribute> attributes = new Sequence<IEntityAttribute, EntityAttribute>();

        public Entity(Extension parent, string name, IKey key) : base(parent, name, key) {
            identifierType = new IdentifierType(this);
        }

        public Entity(Extension parent, XElement element, ModelAPI.V1.TypeResolver resolveType) : base(parent, element, resolveType) {
            identifierType = new IdentifierType(this);
        }

        public ISequence<IEntityAttribute> Attributes => attributes;
        IEnumerable<IAttribute> IRecordType.Attributes => attributes;

        public IIdentifierType IdentifierType => identifierType;

        protected override string TagName => "Entity";

        protected override void Load(XElement element, ModelAPI.V1.TypeResolver resolveType) {
            base.Load(element, resolveType);
            TableOrViewDefaultName = element.GetAttribute("Tablename");
            LogicalDatabase = element.GetAttribute("logicalDatabase");
            element.GetAttribute("SupportsNulls", v => ConvertDefaultValueToFromNullInDatabase = v);
            // Children must be loaded before the primary key lookup below, which searches only
            // this list by the text of each attribute's key.
            element.LoadChildren(attributes, e => new EntityAttribute(this, e, resolveType));
            var primaryKey = element.GetAttribute("PrimaryKey");
            IdentifierAttribute = attributes.Find(a => a.ObjectKey.ToString() == primaryKey);
        }

        protected override void SaveAttributes(XElement elem) {
            base.SaveAttributes(elem);
            elem.CreateAttribute("Tablename", TableOrViewDefaultName);
            elem.CreateAttribute("logicalDatabase", LogicalDatabase);
            elem.CreateAttribute("SupportsNulls", ConvertDefaultValueToFromNullInDatabase);
            // Written as the identifier's key so that Load can match it back by key text; null
            // when no identifier is set.
            elem.CreateAttribute("PrimaryKey", IdentifierAttribute?.ObjectKey);
        }

        protected override void SaveElements(XElement elem) {
            base.SaveElements(elem);
            elem.SaveChildren(attributes);
        }

        /// <summary>
        /// Sends EntityAttribute children to the attribute list and hands any other child to the
        /// base class.
        /// </summary>
        public override IList GetChildCollection(ExtensionObject child) {
            if (child is EntityAttribute) {
                return attributes;
            } else {
                return base.GetChildCollection(child);
            }
        }

        public IEntityAttribute CreateAttribute(string name, IKey key) {
            Parent.CheckNonRepeatedKey(key);
            // A new attribute starts with the parent's text type; callers can change DataType
            // afterwards.
            var attr = new EntityAttribute(this, name, key) {
                DataType = Parent.TextType
            };
            attributes.Add(attr);
            return attr;
        }

        public override string ToString() => $"Entity {Name}";

        public string IdentifierTypeXifName => "bt" + ObjectKey.SerializeToString(false);

        public override ExtensionCollectionIndex CollectionIndex => ExtensionCollectionIndex.Entities;
    }
}
