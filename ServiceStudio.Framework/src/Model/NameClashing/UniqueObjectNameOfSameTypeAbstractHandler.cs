/*
 * Base for handlers where a name must be unique among all objects of one type. Subclasses supply
 * the candidates through GetAllObjectOfSameType. GetNamesToNameClash then returns their names,
 * leaving out the object being named.
 */
using BridaNia.Internal.Db;

using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    public abstract partial class UniqueObjectNameOfSameTypeAbstractHandler<ConcreteType, ObjectType> : AutoRegistryNameClashHandler<ConcreteType, ObjectType, AbstractObject>
        where ConcreteType : UniqueObjectNameOfSameTypeAbstractHandler<ConcreteType, ObjectType>, new()
        where ObjectType : AbstractObject {

        /// <summary>
        /// Reports this handler as the single handler for its type.
        /// </summary>
        public override bool IsSingleHandler => true;

        /// <summary>
        /// Must return every object that competes for the name, including the object itself; the
        /// filter below removes it.
        /// </summary>
        protected abstract IEnumerable<AbstractObject> GetAllObjectOfSameType(ObjectType clashAgainst, AbstractObject parent);

        // Names to clash against
        public override IEnumerable<string> GetNamesToNameClash(ObjectType clashAgainst, AbstractObject parent) {
            // For example, with same-type objects A, B and C, checking B yields the names of A and
            // C.
            return from obj in GetAllObjectOfSameType(clashAgainst, parent) where obj != clashAgainst select obj.Name;
        }
    }
}
