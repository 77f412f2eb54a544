using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    /// <summary>
    /// An interface describing a collection of ISS Objects
    /// This is an interface so that we can change its implementation, for performance/convenience purposes and remaining compatible with the UI
    /// </summary>
    /// <typeparam name="Type">Type of the collection items</typeparam>
    public interface ISSCollection<Type> : ISSCollection, IKeyedCollection<Type>, ICollection<Type>
        where Type : IObject
    {
        /// <summary>
        /// Count and IsReadOnly are restated because several base interfaces declare them.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Looks an item up by its object key rather than by position.
        /// </summary>
        Type this[ObjectKey key] { get; }
        bool IsReadOnly { get; }
    }
}
