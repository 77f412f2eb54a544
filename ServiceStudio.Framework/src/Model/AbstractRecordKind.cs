/*
 * Record kinds resolve an imported reference by compound key first, and fall back to
 * ImportExtensions.GetRecordObjectOnImport only when that returns null. Their import additional
 * data is the base set followed by what the AbstractRecord instance adds, so self must be an
 * AbstractRecord.
 */
using System;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public abstract class AbstractRecordKind: AbstractURLSerializableTypeKind
	{
        protected AbstractRecordKind()
        {
        }
        public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
		{
			var element = base.CreateReferenceOnImport(args);
			element = element ?? ImportExtensions.GetRecordObjectOnImport(args, true, false);
			return element;
		}

		protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
		{
			base.SetAdditionalData(self, additionalDataSetter, forReference);
			((AbstractRecord)self).SetAdditionalData(additionalDataSetter, forReference);
		}
	}
}
