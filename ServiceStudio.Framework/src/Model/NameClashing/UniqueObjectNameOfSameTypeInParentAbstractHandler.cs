/*
 * Base for handlers where a name must be unique only among objects of the same type under the
 * given parent. Unlike the eSpace-wide same-type base, it relies on GetAllNamesInsideObjOfType.
 * The type must have a writable name.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing {
    public abstract class UniqueObjectNameOfSameTypeInParentAbstractHandler<ConcreteType, ObjectType> : AutoRegistryNameClashHandler<ConcreteType, ObjectType, AbstractObject>
        where ConcreteType : UniqueObjectNameOfSameTypeInParentAbstractHandler<ConcreteType, ObjectType>, new()
        where ObjectType : AbstractObject, IObjectWithWritableName {

        /// <summary>
        /// The object being named is passed along as the second argument.
        /// </summary>
        public override IEnumerable<string> GetNamesToNameClash(ObjectType clashAgainst, AbstractObject parent) {
            return NameClashHandler.GetAllNamesInsideObjOfType<ObjectType>(parent, clashAgainst);
        }
    }
}
