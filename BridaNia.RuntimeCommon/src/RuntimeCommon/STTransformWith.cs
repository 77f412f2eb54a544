/*
 * Lists transform kinds for STAttribute.TransformWith; NotImplementedTransform comes first, value
 * 0, and is that property's default.
 */
namespace BridaNia.RuntimeCommon {

    [ST(Translate=false)]
    public enum STTransformWith {
        NotImplementedTransform,
        ReplaceBodyTransform,
        ReplaceSignatureTransform,
        TryCatchTransform,
        ClearExceptionsTransform,
        ChangeExceptionArgsToThrowableTransform,
        ChangeModifierTransform,
        MapSignature,
        CustomCode,
        XmlWriter
    }
}
