/*
 * Names target platforms; values start at 1, so a default-initialized variable holds 0, which
 * matches no member.
 */
namespace BridaNia.RuntimeCommon {
    public enum BridaNiaPlatform {
        Unknown = 1,
        NET = 2,
        Java = 3,
        Both = 4,
        AspNet = 5,
        JSF2 = 6
    }
}
