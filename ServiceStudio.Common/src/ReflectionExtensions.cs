/*
 * Builds delegates through emitted IL that set a given field or call a given two-argument method,
 * and walks a type's inheritance chain. Each builder locks its own dictionary and looks up the
 * member. On a miss it emits a DynamicMethod, turns it into a delegate and stores it, so later
 * requests for the same member return the same delegate. The cache key is only the field or
 * method, not the generic arguments, so every caller must request a given member with the same
 * type arguments or the final cast fails.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;

namespace ServiceStudio.Common
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Shared by all callers and guarded by locking on the dictionary itself, so building and
        /// caching happen as one step per field.
        /// </summary>
        private static Dictionary<FieldInfo, Delegate> fieldSetters = new Dictionary<FieldInfo, Delegate>();
        public static Action<ObjectType, FieldType> ToFieldSetterAction<ObjectType, FieldType>(this FieldInfo field)
        {
            lock (fieldSetters)
            {
                if (!fieldSetters.TryGetValue(field, out var action))
                {
                    // Tying the dynamic method to the field's declaring type lets its IL store
                    // into fields that are private to that type.
                    var dm = 
                        new DynamicMethod($"SetField_{field.Name}", typeof(void), new[] { typeof(ObjectType), typeof(FieldType) }, field.DeclaringType);
                    var il = dm.GetILGenerator();

                    il.Emit(OpCodes.Ldarg_0); // Push the object onto stack.
                    il.Emit(OpCodes.Ldarg_1); // Push the value onto stack.
                    il.Emit(OpCodes.Stfld, field);  // Store the value in the field.
                    il.Emit(OpCodes.Ret); // Return from function.

                    // The delegate's parameter types must match the DynamicMethod signature
                    // exactly, here ObjectType then FieldType.
                    action = dm.CreateDelegate(typeof(Action<ObjectType, FieldType>));
                    fieldSetters[field] = action;
                }

                return (Action<ObjectType, FieldType>)action;
            }
        }

        /// <summary>
        /// Cache of method-call delegates, locked the same way as the field setter cache and keyed
        /// only on the MethodInfo.
        /// </summary>
        private static Dictionary<MethodInfo, Delegate> twoParametersMethods = new Dictionary<MethodInfo, Delegate>();

        public static Action<Param1Type, Param2Type> ToTwoParametersAction<Param1Type, Param2Type>(this MethodInfo method)
        {
            lock (twoParametersMethods)
            {
                if (!twoParametersMethods.TryGetValue(method, out var action))
                {
                    var dm =
                        new DynamicMethod($"Call_{method.Name}", typeof(void), new[] { typeof(Param1Type), typeof(Param2Type) }, method.DeclaringType);
                    var il = dm.GetILGenerator();

                    il.Emit(OpCodes.Ldarg_0); // Push the first argument onto stack.
                    il.Emit(OpCodes.Ldarg_1); // Push the second argument onto stack.
                    // OpCodes.Call makes a non-virtual call, so for an instance method the first
                    // argument is the target object and the declared implementation runs, not an
                    // override.
                    il.Emit(OpCodes.Call, method);  // Invoke the method.
                    il.Emit(OpCodes.Ret); // Return from function.

                    action = dm.CreateDelegate(typeof(Action<Param1Type, Param2Type>));
                    twoParametersMethods[method] = action;
                }

                return (Action<Param1Type, Param2Type>)action;
            }
        }



        /// <summary>
        /// Returns an iterator that returns the Type and all of its base types.
        /// </summary>
        public static IEnumerable<Type> GetSelfAndBaseTypes(this Type type)
        {
            // The type itself comes first, so for string the sequence is string, then object.
            yield return type;

            // The walk stops at the first type whose BaseType is null, such as object or an
            // interface.
            while (type.BaseType != null)
            {
                type = type.BaseType;
                yield return type;
            }
        }
    }
}
