/*
 * Typed model object that dumps assignment code for a value; the overloads take the value's
 * original type as a basic kind, an IType, or nothing.
 */
using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model
{
    public interface IModelObjectWithType : IModelObject
    {
        IType GetDataType();

        [STAttribute(Throws = "java.lang.Exception")]
        String DumpAssignment(String value, BasicTypeKind originalType);

        [STAttribute(Throws = "java.lang.Exception")]
        String DumpAssignment(String value, IType originalType);

        [STAttribute(Throws = "java.lang.Exception")]
        String DumpAssignment(String value);
    }
}
