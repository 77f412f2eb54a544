/*
 * Supplies the shared kind behaviour for named records. On a full import it adds record-origin
 * data after the base data, but on a reference import it adds nothing extra. The remaining members
 * are constant flags for tree display, verify messages, text resources and scripting metadata.
 */
using ServiceStudio.Model;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
    public abstract class AbstractNamedRecordKind : AbstractRecordKind
    {
        protected override void SetAdditionalData(AbstractObject self,
                                                  System.Action<IImportAdditionalData> additionalDataSetter,
                                                  bool forReference)
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);
            // Origin data is added only when the record itself is imported, not when it is merely
            // referenced; the cast throws InvalidCastException if self is not an
            // AbstractNamedRecord.
            if (forReference == false)
                additionalDataSetter(
                    new SimpleRecordOriginAdditionalData((AbstractNamedRecord) self));
        }

        public override bool IsShownInESpaceTree
        {
            get { return true; }
        }

        public override bool NameMayBeUsedInChildVerifyMessages
        {
            get { return true; }
        }

        public override bool StoresTextResources
        {
            get { return true; }
        }

        public override bool GenerateScriptingMetadata
        {
            get { return true; }
        }
    }
}
