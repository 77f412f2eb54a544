using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.API.V1
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Logic.Nodes;

    public static class ModelExtensions
    {
        /// <summary>
        /// Types skipped when looking for a parent that is exposed in the model API.
        /// </summary>
        private static readonly HashSet<Type> ClassesNotExposedInModelAPI = new HashSet<Type>
        {
            typeof(AbstractStyleSheet), // API gets the stylesheet property from the inherited stylable item
        };

        /// <summary>
        /// Returns the name of the C# ModelAPI interface that was implemented by this object init.
        /// </summary>
        public static string? GetModelInterfaceName(this IObjectSignature obj)
        {
            // Keeps only the most derived model interfaces: any interface that another one
            // inherits is removed. With IA : IB, only IA is left.
            var modelInterfaces = obj.GetType().GetInterfaces()
                    .Where(itf => typeof(IObject).IsAssignableFrom(itf))
                    .ToHashSet();

            foreach (var m in modelInterfaces.ToArray())
            {
                m.GetInterfaces().Apply(i => modelInterfaces.Remove(i));
            }

            // When several unrelated interfaces remain, the hash-set order decides which name
            // comes back.
            return modelInterfaces.FirstOrDefault()?.FullName;
        }

        /// <summary>
        /// Casts a ModelAPI object using a temporary V1 intermediate object.
        /// If the cast fails, the function throws a informative exception including the interfaces for all the objects involved.
        /// </summary>
        public static T? TryCast<T>(this IObjectSignature obj, IObjectSignature? value, string propName)
        {
            if (value == null) {
                return default;
            } 
            else if (value is T typedValue) {
                return typedValue;
            } 

            string? valueName = (value as AbstractObject)?.DisplayName;

            string? valueInitName = value.GetModelInterfaceName();
            string? objInitName = obj.GetModelInterfaceName();
            // Throws NullReferenceException if obj has no parent.
            string? parentInitName = (obj.Parent).GetModelInterfaceName();

            throw new InvalidOperationException($"A {valueInitName} cannot be used as the value for the {objInitName}.{propName} property in a {parentInitName}");
        }

        /// <summary>
        /// Gets the Parent from an object ignoring any intermediate objects that are not exposed in a ModelAPI
        /// </summary>
        public static IObject GetModelAPIParent(this AbstractObject obj)
        {
            var parent = obj.GetParent();
            if (parent != null)
            {
                var t = parent.GetType();
                // Hidden types, and their subclasses, are skipped by recursing to their own
                // parent.
                return !ClassesNotExposedInModelAPI.Any(r => r == t || t.IsSubclassOf(r)) ? 
                    (IObject)parent : parent.GetModelAPIParent();
            }
            return null;
        }
        
        public static T AtDefaultPosition<T>(this T node) where T : IObjectSignature
        {
            // Fixed canvas coordinates used for newly created nodes. The CreateNode<T> methods
            // that call this only know T as an IObjectSignature, so the node is used as the flow
            // node it is.
            IFlowNode flowNode = (IFlowNode)node;
            flowNode.HorizontalPosition = 3196;
            flowNode.VerticalPosition = 800;
            return node;
        }

        public static IEnumerable<T> OfV1Type<T>(this IEnumerable<AbstractObject> objs)
            where T : IObjectSignature
        {
            // Objects whose V1 form is not a T are dropped silently.
            return objs.Select(o => o.AsV1Object).OfType<T>();
        }

        public static (IStartNode, IEndNode) AddStartEndNodes(this IAction action)
        {
            // Start is linked to end and placed above it, so the new action is already connected.
            var start = action.CreateNode<IStartNode>();
            var end = action.CreateNode<IEndNode>();
            start.Target = end;
            start.Above(end);

            return (start, end);
        }
    }
}
