/*
 * Finds the names an attribute-like object may not reuse: the field names of the table operation
 * that encloses it, taken from the root operation of its local scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Description of AbstractDataTableAttributeHandler.     
	/// </summary>
	/// <date>5/16/2013 3:20:15 PM</date>
    /// <process>Global</process>
	public abstract class AbstractDataTableAttributeHandler< NameClashType, ObjectType > : AutoRegistryNameClashHandler< NameClashType, ObjectType, AbstractObject > where NameClashType : AbstractDataTableAttributeHandler< NameClashType, ObjectType >, new() where ObjectType : AbstractObject {

        #region Public Methods

        public override IEnumerable<String> GetNamesToNameClash(ObjectType clashAgainst, AbstractObject parent) {
            // FindParentOrSelf lets the object itself be the table operation; if neither it nor
            // any ancestor is one, an empty sequence comes back.
            ITableOperation clashAgainstTableOperation = clashAgainst.FindParentOrSelf<ITableOperation>();
            // Fields whose Owner is the checked object are skipped, so it never clashes with its
            // own field; the query is lazy and reads fields only when enumerated.
            if (clashAgainstTableOperation != null)
                return clashAgainstTableOperation.GetLocalScopeRootOperation().GetFieldsForType()
                    .Where(f => f.Owner != clashAgainst)
                    .Select(f => f.Name);
            else return Enumerable.Empty<string>();
        }

        #endregion
    }
}
