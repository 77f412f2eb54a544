using System;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    /// <summary>
    /// An interface describing a sequence of ISS Objects
    /// This is an interface so that we can change its implementation, for performance/convenience purposes and remaining compatible with the UI
    /// </summary>
    /// <typeparam name="Type">Type of the collection items</typeparam>
    public interface ISSSequence<Type> : ISSSequence, ISSCollection<Type>, IKeyedSequence<Type>
        where Type : IObject
    {
        /// <summary>
        /// Count and IsReadOnly are restated to settle the clash between the base interfaces.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Reaches an item by position in the sequence order.
        /// </summary>
        Type this[int index] { get; }
        bool IsReadOnly { get; }
    }
}
