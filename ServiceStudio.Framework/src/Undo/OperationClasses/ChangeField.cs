/*
 * Records one field value of a trackable object so a change to it can be undone and redone. The
 * caller supplies a getter and a setter for the field. The constructor captures the current value
 * through the getter. Undo and redo both swap that saved value with the one now in the object, so
 * each call reverses the one before it.
 */
using ServiceStudio.WeakReferences;
using System;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation store the value of a field of an object.
    /// </summary>
    internal class ChangeField<ObjectType, FieldType> : Operation
        where ObjectType : ITrackableObject
    {
        protected ValueHolder<ObjectType> Obj { get; private set; }
        private readonly Func<ObjectType, FieldType> fieldGetter;
        private readonly Action<ObjectType, FieldType> fieldSetter;

        private readonly ValueHolder<FieldType> previousValue;

        protected ObjectType HoldedObject
        {
            get {return Obj.GetValue();}
        }

        public ChangeField(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter)
            : this(obj, fieldGetter, fieldSetter, typeof(FieldType))
        { }

        public ChangeField(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, Type concreteType)
        {
            this.fieldGetter = fieldGetter;
            this.fieldSetter = fieldSetter;
            Obj = ValueHolderFactory<ObjectType>.Create(obj, typeof(ObjectType));
            // The value is captured here, so the operation must be built before the field changes.
            // concreteType goes to the factory; the shorter overloads pass typeof(FieldType).
            previousValue = ValueHolderFactory<FieldType>.Create(fieldGetter(obj), concreteType);
        }

        public static void Create(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, bool registerForNewObjects = false)
        {
            Create(obj, fieldGetter, fieldSetter, typeof(FieldType), registerForNewObjects);
        }

        public static void Create(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, Type concreteType, bool registerForNewObjects = false)
        {
            // The last argument is the negation of registerForNewObjects, so with the default of
            // false this passes true.
            CreateAndAdd(
                obj, 
                () => new ChangeField<ObjectType, FieldType>(obj, fieldGetter, fieldSetter, concreteType),
                !registerForNewObjects
            );
        }

        /// <summary>
        /// Example: the saved value is A and the field holds B. After one swap the saved value is B
        /// and the field holds A. A second swap puts B back in the field.
        /// </summary>
        private void SwapValue()
        {
            var obj    = HoldedObject;
            var oldVal = previousValue.GetValue();

            // The old saved value is read into oldVal first, so storing the field's current value
            // here does not lose it.
            previousValue.SetValue(fieldGetter(obj));
            fieldSetter(obj, oldVal);
        }

        public override string ToString()
        {
            return "ChangeField " + Obj;
        }

        public override void Undo()
        {
            SwapValue();
        }

        public override void Redo()
        {
            SwapValue();
        }

        public override void Dispose()
        {
            // Only the saved value's holder is disposed, and only if it implements IDisposable;
            // the object holder is left alone.
            if (previousValue is IDisposable)
            {
                ((IDisposable)previousValue).Dispose();
            }
        }
    }
}
