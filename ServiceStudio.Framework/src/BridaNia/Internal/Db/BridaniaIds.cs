namespace BridaNia.Internal.Db
{
    /// <summary>
    /// Identifiers of the platform's metamodel database. EntityKindEnum tells server, static and
    /// client entities apart (AbstractObject.GetAllDescendantsOfTypeAdditionalRestrictions).
    /// </summary>
    public static partial class BridaniaIds
    {
        public enum EntityKindEnum
        {
            SERVER,
            STATIC,
            CLIENT,
        }
    }
}
