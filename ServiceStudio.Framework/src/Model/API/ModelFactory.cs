using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceStudio.Model.Interfaces;
using Nodes = ServiceStudio.Model.Nodes;
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.API{

    internal static class ModelFactory
    {
        private static readonly Dictionary<Type, ConstructorInfo> constructors = new Dictionary<Type, ConstructorInfo>();
        private static readonly HashSet<Type> keylessTypes = new HashSet<Type>();
        private static readonly HashSet<Type> namelessTypes = new HashSet<Type>();
        private static readonly Dictionary<Type, HashSet<Type>> interfaceImplementations = new Dictionary<Type, HashSet<Type>>();
        private static readonly Dictionary<(Type, Type), Type> ModelAPIInterfaceCache = new Dictionary<(Type, Type), Type>();

        // Used by GetModelAPIInterface and IsModelAPIInterface to eliminate some assemblies when resolving interfaces
        private static HashSet<Assembly> AssembliesToIgnoreForIsModelAPIInterface = new HashSet<Assembly>()
        {
            Assembly.GetExecutingAssembly(),
            typeof(ServiceStudio.PluginAPI.Model.IModelObject).Assembly
        };

        public static T Create<T>(
            AbstractObject parent,
            ObjectKey key,
            string name,
            params object[] additionalConstructorArgs)
        {
            List<object> constructorArgs = new List<object>();
            constructorArgs.Add(parent);

            // The argument list mirrors the discovered constructor's shape: parent always comes
            // first, then key and name only when the constructor declares them, then the caller's
            // extra arguments in order.
            if (!keylessTypes.Contains(typeof(T)))
                constructorArgs.Add(key);

            if (!namelessTypes.Contains(typeof(T)))
                constructorArgs.Add(name);

            constructorArgs.AddRange(additionalConstructorArgs);

            object[] args = constructorArgs.ToArray();

            // A cached constructor is used only when every argument fits its parameter in count
            // and type; otherwise creation falls through to the per-module cases and then throws.
            if (constructors.TryGetValue(typeof(T), out ConstructorInfo constructorInfo) &&
                IsCompatible(constructorInfo, args))
                return (T)constructorInfo.Invoke(args);


            // Reached for types with no usable discovered constructor, e.g. end and download nodes
            // whose concrete class depends on where they are placed.
            T specificCase = SpecificCreateCases<T>(parent, key, name);
            if (specificCase != null)
                return specificCase;


            throw new ArgumentException("Couldn't find any concrete class implementing " + typeof(T).FullName);
        }

        private static bool IsCompatible(ConstructorInfo constructor, object[] args)
        {
            ParameterInfo[] constructorParams = constructor.GetParameters();

            if (constructorParams.Length != args.Length)
                return false;

            for (int i = 0; i < constructorParams.Length; i++)
            {
                Type paramType = constructorParams[i].ParameterType;
                object arg = args[i];
                // A null argument can fill any reference parameter but never a value-type one,
                // which Invoke could not accept.
                if (arg == null && paramType.IsValueType)
                    return false;

                if (arg != null && !paramType.IsInstanceOfType(arg))
                    return false;
            }
            return true;
        }

        public static IEnumerable<Type> GetImplementations<T>() =>
            interfaceImplementations.TryGetValue(typeof(T), out HashSet<Type> implementations)
                ? implementations
                : Enumerable.Empty<Type>();

        public static T SpecificCreateCases<T>(AbstractObject parent, ObjectKey key, string name)
        {
            // This is here since it differs between eSpaces.

            if (typeof(T) == typeof(BridaNia.Model.Logic.Nodes.IEndNode))
            {
                // Order matters: UpdateScreen is tried before End, so a parent allowing both gets
                // UpdateScreen.
                if (Nodes.AbstractTerminalNodeKind<Nodes.UpdateScreen.Kind>.Instance.IsAllowedIn(parent))
                    return (T)(object)new Nodes.UpdateScreen((IParent<AbstractNode>)(object)parent, key);
                if (Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance.IsAllowedIn(parent))
                    return (T)(object)new Nodes.End((IParent<AbstractNode>)(object)parent, key);
                // Both kinds rejected the parent, so no end node can exist here; the message names
                // the parent's model interface and its eSpace type.
                throw new InvalidOperationException($"Nodes of type {typeof(T).Name} are not allowed in {ModelFactory.GetModelAPIInterface(parent.GetType(), ModelFactory.GetBaseInterface(typeof(T))).Name} or eSpaces of type {parent.OwnerESpace.ESpaceType}");
            }
            if (typeof(T) == typeof(BridaNia.Model.Logic.Nodes.IDownloadNode))
            {
                // The standard Download is preferred over the NRNodes variant when both are
                // allowed.
                if (Nodes.AbstractTerminalNodeKind<Nodes.Download.Kind>.Instance.IsAllowedIn(parent))
                    return (T)(object)new Nodes.Download((IParent<AbstractNode>)(object)parent, key);
                if (Nodes.AbstractTerminalNodeKind<NRNodes.Download.Kind>.Instance.IsAllowedIn(parent))
                    return (T)(object)new NRNodes.Download((IParent<AbstractNode>)(object)parent, key);
                throw new InvalidOperationException($"Nodes of type {typeof(T).Name} are not allowed in {ModelFactory.GetModelAPIInterface(parent.GetType(), ModelFactory.GetBaseInterface(typeof(T))).Name} or eSpaces of type {parent.OwnerESpace.ESpaceType}");
            }

            // No cases, but to prevent silent bugs
            return default(T);
        }

        public static void DiscoverModelClasses<BaseInterface>(IEnumerable<Assembly> assemblies)
        {
            // Since no particular order is imposed to the types, the constructors dictionary may hold constructors that can no longer apply.
            // For instance, if we find a Constructor for Employee, but later find a Constructor for Control, we need to blacklist the Employee's Constructor
            // and make sure only Control's will remain.
            
            Dictionary<Type, HashSet<ConstructorInfo>> constructorsByType = new Dictionary<Type, HashSet<ConstructorInfo>>();
            // Each discovered type contributes one constructor per model interface it implements,
            // so an interface shared by several classes gathers several constructors.
            assemblies.Apply(asm => TypeLoader.DiscoverTypesInAssembly(
                asm,
                type => DiscoverConstructorAndImplementations<BaseInterface>(type, constructorsByType),
                typeof(BaseInterface)));

            // Deal with subinterfaces/"subclasses"
            foreach (KeyValuePair<Type, HashSet<ConstructorInfo>> pair in constructorsByType.ToList())
            {
                Type typeWithConstructor = pair.Key;
                // An interface with more than one candidate constructor is ambiguous and dropped;
                // an interface whose concrete classes agree on one constructor keeps it.
                if (!pair.Value.IsSingle())
                    constructorsByType.Remove(typeWithConstructor);

                // Any interface that another recorded interface extends is removed, so only the
                // most derived interface keeps a constructor. Removing during iteration is why the
                // loop walks a copy.
                typeWithConstructor.GetInterfaces().Apply(baseInterface => constructorsByType.Remove(baseInterface));
            }

            foreach (KeyValuePair<Type, HashSet<ConstructorInfo>> pair in constructorsByType)
            {
                ConstructorInfo constructor = pair.Value.Single();
                Type declaredClass = pair.Key;
                constructors[declaredClass] = constructor;

                try
                {
                    ParameterInfo[] parameters = constructor.GetParameters();
                    // Key and name are recognised by parameter name and type; a constructor
                    // lacking them marks the type so Create omits those arguments.
                    if (!parameters.Any(IsKeyParameter))
                        keylessTypes.Add(declaredClass);

                    if (!parameters.Any(IsNameParameter))
                        namelessTypes.Add(declaredClass);
                }
                catch (Exception e)
                {
                    // Wraps failures when parameter types cannot be loaded, naming the declaring
                    // class.
                    throw new Exception("Unable to obtain parameters of constructor in " + constructor.DeclaringType.FullName, e);
                }
            }
        }

        private static void DiscoverConstructorAndImplementations<TBaseInterface>(Type type, Dictionary<Type, HashSet<ConstructorInfo>> constructorsByType)
        {
            // type is always the type that we're discovering the constructor from, whereas TBaseInterface can
            // contain the interface type. This is because, for instance, expressions start from IExpression
            // but at the moment we're only dealing with subclasses that actually implement the interface and
            // are of concrete types (and implement a constructor).

            // Skip interfaces and abstract types
            if (type.IsInterface || type.IsAbstract)
                return;

            // We _should_ have no two constructors with the same max priority. But if we're iterating the assemblies
            // in an arbitrary order, and we find two Constructors with the Default priority, we have to use neither.
            IOrderedEnumerable<ConstructorInfo> constructorsWithAttribute = type
                .GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => c.GetCustomAttribute<ModelAPIConstructorAttribute>() != null)
                .OrderByDescending(GetPriority);

            // Only the highest-priority marked constructor counts; a tie at that priority means
            // the type contributes nothing rather than an arbitrary choice.
            ConstructorInfo constructor = constructorsWithAttribute.FirstOrDefault();

            if (constructor == null ||
                constructorsWithAttribute.Any(c => c != constructor && GetPriority(c) == GetPriority(constructor)))
                return;

            // Start recording interface implementations for this interface type
            foreach (Type interfaceType in type.GetInterfaces().Where(i => IsModelAPIInterface(i, typeof(TBaseInterface))))
            {
                if (!interfaceImplementations.TryGetValue(interfaceType, out HashSet<Type> implementations))
                {
                    implementations = new HashSet<Type>();
                    interfaceImplementations[interfaceType] = implementations;
                }

                implementations.Add(type);

                // Additionally, if this is the BaseInterface, we should NOT record the constructor as exactly that
                // because it would force IsCompatible to break every time because e.g. "Nodes.IENdNode says expected 4 arguments but it's only 3.
                // So we should only record base interfaces with a constructor if a subclass also implements a constructor for it, so e.g. Nodes.IFlow
                // is matched to Nodes.Flow, which has a Constructor with a compatible signature for it.
                // Overall: Constructors always belong to types, not interfaces.
                if (interfaceType != typeof(TBaseInterface))
                {
                    if (!constructorsByType.TryGetValue(interfaceType, out HashSet<ConstructorInfo> constructorsForInterface))
                    {
                        constructorsForInterface = new HashSet<ConstructorInfo>();
                        constructorsByType[interfaceType] = constructorsForInterface;
                    }

                    constructorsForInterface.Add(constructor);
                }

            }
        }

        private static int GetPriority(ConstructorInfo constructor) => constructor.GetCustomAttribute<ModelAPIConstructorAttribute>().Priority;

        private static bool IsKeyParameter(ParameterInfo p) => p.Name == "key" && p.ParameterType == typeof(ObjectKey);

        private static bool IsNameParameter(ParameterInfo p) => (p.Name == "name" || p.Name == "metadataName") && p.ParameterType == typeof(string);


        /// <summary>
        /// Results are cached per pair of base interface and object type, since interface scanning
        /// is repeated for the same types.
        /// </summary>
        public static Type GetModelAPIInterface<TBaseInterface>(Type type) => ModelAPIInterfaceCache.GetOrAdd((typeof(TBaseInterface), type), () => GetModelAPIInterface(type, typeof(TBaseInterface)));

        private static Type GetModelAPIInterface(Type objType, Type baseInterfaceType)
        {
            List<Type> candidates = objType.GetInterfaces().Where(itf => IsSpecificModelAPIInterface(itf, baseInterfaceType)).ToList();
            // Picks the most specific interface: the one that is an ancestor of the fewest other
            // candidates. With IFlow and a derived IFlowX, IFlowX has count 0 and IFlow count 1,
            // so IFlowX wins.
            return candidates
                .OrderBy(itf => candidates.Count(otherItf => otherItf != itf && itf.IsAssignableFrom(otherItf)))
                .FirstOrDefault();
        }

        /// <summary>
        /// Checks whether the interface has the base Model API interface as an ancestor and both are in the allowed list of assemblies.
        /// </summary>
        private static bool IsModelAPIInterface(Type itf, Type baseInterfaceType)
        {

            if (!baseInterfaceType.IsAssignableFrom(itf))
                return false;
            // Interfaces from this assembly and the plugin model assembly are excluded even when
            // they extend the base.
            return !AssembliesToIgnoreForIsModelAPIInterface.Contains(itf.Assembly);

        }

        private const string IObjectSignatureInterfaceName = "IObjectSignature";
        private const string IObjectInterfaceName = "IObject";

        /// <summary>
        /// Checks whether the interface is a specific interface that inherits from the base Model API interface.
        /// </summary>
        private static bool IsSpecificModelAPIInterface(Type itf, Type baseInterfaceType)
        {
            // The only non-specific Model API interfaces are: IObjectSignature and IObject. Every other inherits one of them.
            if (itf.Name == IObjectSignatureInterfaceName || itf.Name == IObjectInterfaceName)
                return false;

            return IsModelAPIInterface(itf, baseInterfaceType);
        }

        /// <summary>
        /// Returns null when the interface does not extend one named IObjectSignature.
        /// </summary>
        private static Type GetBaseInterface(Type itf) => itf.GetInterfaces().FirstOrDefault(i => i.Name == IObjectSignatureInterfaceName);
    }
}
