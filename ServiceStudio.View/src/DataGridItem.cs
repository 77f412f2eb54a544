/*
 * Wraps one grid row's object with selection and expansion flags and a list of child rows.
 * Equality and hashing delegate to the wrapped object, so two items over equal objects count as
 * the same item.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    public abstract class DataGridItem : AbstractViewObject, IExpandable
    {
        public bool IsSelected { get; set; }
        public bool IsExpanded { get; set; }
    }

    public sealed class DataGridItem<ObjectType> : DataGridItem, IViewObject<ObjectType>
    {
        private ObjectType @object;

        public DataGridItem(ObjectType @object)
        {
            this.@object = @object;
            Children = new List<DataGridItem<ObjectType>>();
        }

        public ObjectType Object => @object;

        public void UpdateObject(ObjectType newObject)
        {
            // The replacement must equal the current object, which keeps Equals and GetHashCode
            // stable for collections that hold this item.
            newObject.MustBeEqualTo(@object);
            @object = newObject;
        }

        public override int GetHashCode()
        {
            return @object.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is DataGridItem<ObjectType> f && @object.Equals(f.@object);
        }

        public override string ToString()
        {
            return "DataGrid Item: " + Object;
        }

        public IList<DataGridItem<ObjectType>> Children { get; set; }

        public ICommandTarget AsCommandTarget => TryCast<ICommandTarget>();

        /// <summary>
        /// Returns the object itself as T, otherwise the wrapped command target of an
        /// ICommandTargetWrapper as T, otherwise null.
        /// </summary>
        private T TryCast<T>() where T : class
        {
            var result = @object as T;
            if (result == null)
            {
                if (@object is ICommandTargetWrapper wrapper)
                {
                    result = wrapper.WrappedCommandTarget as T;
                }
            }

            return result;
        }
    }
}
