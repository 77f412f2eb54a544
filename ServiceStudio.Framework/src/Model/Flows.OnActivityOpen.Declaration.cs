namespace ServiceStudio.Model
{
    public static partial class Flows
    {

        // ---------- Internal types ----------

        public sealed partial class OnActivityOpen : Flows.AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
        }

    }
}
