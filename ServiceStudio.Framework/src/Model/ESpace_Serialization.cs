using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private sealed partial class Saver : BaseXmlSerializer
        {
        }

        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
        }
    }
}
