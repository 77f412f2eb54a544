/*
 * Converts pasted data into a diagram entity that points at an entity resolved from the source's
 * simple-record data, resetting its position to the defaults. It is allowed only when that record
 * is available in the target module.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Conversions
{
    public abstract class FromAbstractEntityToDiagramEntity<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType> where ConcreteConversionType : FromAbstractEntityToDiagramEntity<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            DiagramEntity instance = (DiagramEntity)obj;
            instance.X = instance.XDefaultValue;
            instance.Y = instance.YDefaultValue;
            // The referenced entity is resolved in the object's own module through the importer;
            // the cast requires the resolved record to be an AbstractEntity.
            instance.Entity = (AbstractEntity)SimpleRecordOriginAdditionalData.Get(sourceAdditionalData).GetSimpleRecord(obj.OwnerESpace, converter.Importer);
        }

        public override bool IsAllowed(IImportTarget target, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            return SimpleRecordOriginAdditionalData.Get(sourceAdditionalData).SimpleRecordAvailable(target.Object.OwnerESpace);
        }

        /// <summary>
        /// Reports that the result references an existing entity rather than copying one.
        /// </summary>
        public override bool IsReferenceConversion
        {
            get { return true; }
        }
    }
}
