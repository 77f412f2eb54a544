using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation.Expressions;

namespace ServiceStudio.Model {
  /// <summary>
  /// Handlers are keyed by (target type, parent type); lookups fall back along both base-type
  /// chains, and results are cached per exact pair.
  /// </summary>
  public static class NameClashHandler {

    // target type to parent type
    private static IDictionary<Pair<Type, Type>, INameClashHandler> handlers;
    private static IDictionary<Pair<Type, Type>, IList<INameClashHandler>> handlersForTypes;


    /// <summary>
    /// Any newly discovered handler type can change which handlers match a pair, so the cache of
    /// resolved lists is cleared and rebuilt lazily.
    /// </summary>
    static NameClashHandler() {

      handlers = new Dictionary<Pair<Type, Type>, INameClashHandler>();
      handlersForTypes = new Dictionary<Pair<Type, Type>, IList<INameClashHandler>>();

      AutoRegistryType.Loader.OnNewTypeDiscovered +=
        (obj) => {
          if (obj is INameClashHandler) {
            // Same lock as Register and GetHandlersForPair, so the cache is never cleared during a
            // lookup.
            lock (typeof(NameClashHandler)) {
              handlersForTypes.Clear();
            }
          }
        };
    }

    /// <summary>
    /// To use only by the NameClashHandler types
    /// </summary>
    /// <param name="handler"></param>
    internal static void Register(INameClashHandler handler) {

      handler.MustBe<AutoRegistryType>();

      lock (typeof(NameClashHandler)) {

        var pair = Pair.Create(handler.Type, handler.ParentType);

        // Lookup walks BaseType chains, which interfaces lack, so a handler keyed on an interface
        // could never be found.
        if (handler.Type.IsInterface || handler.ParentType.IsInterface) {
          throw new InvalidOperationException("We cannot have name clash handlers to interfaces.");
        }

        // At most one handler per exact pair; a second registration for the same pair throws
        // instead of replacing the first.
        if (handlers.ContainsKey(pair)) {
          throw new InvalidOperationException("We cannot have more than one name clash handler to {0},{1}.".F(handler.Type.Name, handler.ParentType.Name));
        }
        handlers.Add(pair, handler);


      }
    }

    /// <summary>
    /// Walks the target type and each of its base types; for each, the parent type is widened
    /// through its base types until a handler is found or the chain ends.
    /// </summary>
    private static IList<INameClashHandler> GetHandlersForPair(Type targetType, Type parentType) {

      lock (typeof(NameClashHandler)) {

        // Declared outside the loop, so a handler found for a more derived target type stays set
        // on later iterations where nothing matches and is added again.
        INameClashHandler handler = null;

        IList<INameClashHandler> handlersList = null;

        Pair<Type, Type> pairTarget = Pair.Create(targetType, parentType);

        if (!handlersForTypes.TryGetValue(pairTarget, out handlersList)) {

          handlersList = new List<INameClashHandler>();

          for (Type currentType = targetType; currentType != null; currentType = currentType.BaseType) {

            Pair<Type, Type> pair = Pair.Create(currentType, parentType);

            while (pair.Second != null && !handlers.TryGetValue(pair, out handler)) {
              pair = Pair.Create(currentType, pair.Second.BaseType);
            }

            if (handler != null) {
              // A single handler wins outright: the list is reset to it alone and returned without
              // being cached, so this walk repeats on every call.
              if (handler.IsSingleHandler) {
                handlersList.Clear();
                handlersList.Add(handler);
                return handlersList;
              }
              handlersList.Add(handler);
            }
          }

          // Only lists built without a single handler are cached; an empty list is cached too, and
          // the caller turns it into an exception.
          handlersForTypes.Add(pairTarget, handlersList);
        }

        return handlersList;

      }
    }

    /// <summary>
    /// Get the names to name clash against the clashAgainst object.
    /// 
    /// Useful when:
    ///    - you want to get the names for a format conversion between two objects
    ///    - an object is being pasted aside the clashAgainst, you need to get the names to name clash against in order
    ///    to clone the object with a name that doesn't clash
    ///    - when clone objects with a sequence of names
    /// </summary>
    /// <param name="clashAgainst">The object you want to name clash against.</param>
    /// <returns>Names inside clashAgainst that are suitable to name clash.</returns>
    public static IEnumerable<string> GetNamesToNameClashAgainstChildObj(AbstractObject clashAgainst, AbstractObject parent) {

      IList<INameClashHandler> handlers = NameClashHandler.GetHandlersForPair(clashAgainst.GetType(), parent.GetType());

      if (handlers == null || handlers.IsEmpty()) {
        throw new InvalidOperationException("Cannot find handler for object {0} of type {1}.".F(clashAgainst.DisplayName,
          clashAgainst.AbstractObjectKind.DisplayName));
      }

      // Names are concatenated lazily, so handlers are queried only when the result is enumerated,
      // not by this call.
      IEnumerable<string> names = Enumerable.Empty<string>();

      foreach (INameClashHandler handler in handlers) {
        if (handler != null) {
          names = names.Concat(handler.GetNamesToNameClash(clashAgainst, parent));
        }
      }

      return names;
    }

    public static IEnumerable<string> GetAllNamesInsideObj(this AbstractObject obj, AbstractObject exception = null) {
      return NameClashHandler.GetAllNamesInsideObjOfType<IObjectWithWritableName>(obj, exception);
    }


    public static IEnumerable<string> GetAllNamesInsideObjOfType<Type>(this AbstractObject obj, AbstractObject exception)
      where Type : IObjectWithWritableName {

      // Only direct children that have writable names are considered; the excepted object, usually
      // the one being renamed, is left out so it does not clash with itself.
      return obj.DirectChildren.OfType<Type>().Where(o => o.AsAbstractObject != exception).Select(o => o.Name);

    }

    public static IEnumerable<string> GetGlobalScopeNames(ESpace eSpace, AbstractObject exception, bool forFunction,
      bool forScriptActionFlow, bool isClientSide = false) {

      // Materialised with ToList so the scope caches are read now rather than on later
      // enumeration. Entries with empty names are dropped, and isClientSide further limits the
      // result to client-visible functions.
      List<string> result = (forScriptActionFlow ?
        eSpace.TopLevelScopeEntriesForAbstractScriptActionFlowsCache.GetChildren(null, eSpace, null) :
        eSpace.GetTopLevelScopeEntriesCache(null, null).GetChildren(null, eSpace, null))
        .Where(scopeObj => scopeObj.OwnerObject != exception && !StringUtils.IsEmpty(scopeObj.Name) &&
            scopeObj.IsFunction == forFunction && (!isClientSide || IsClientSideFunction(scopeObj)))
        .Select(scopeObj => scopeObj.Name)
        .ToList();

      // Reserved expression keywords always come first and are included whatever the filter flags
      // are.
      return GetReservedKeywords(eSpace).Concat(result);
    }

    /// <summary>
    /// Checks if a function is a ClientAction or a BuiltinFunction that is visible in client side. 
    /// </summary>
    /// <param name="scopeObj"></param>
    private static bool IsClientSideFunction(ScopeEntry scopeObj) {

      BuiltinFunction builtin = scopeObj as BuiltinFunction;
      if (builtin != null) {
        return builtin.IsVisibleInClientSide;
      }

      return scopeObj is IGlobalClientAction;
    }

    /// <summary>
    /// Literals and operators that the expression parser reads as words, so user-chosen names must
    /// not equal them; the eSpace argument is not used.
    /// </summary>
    public static IEnumerable<string> GetReservedKeywords(ESpace eSpace) {

      yield return ExpressionConstants.BooleanValueToString[true];
      yield return ExpressionConstants.BooleanValueToString[false];
      yield return ExpressionConstants.UnaryOperatorToString[UnaryOperator.Not];
      yield return ExpressionConstants.BinaryOperatorToString[BinaryOperator.NEq];
      yield return ExpressionConstants.BinaryOperatorToString[BinaryOperator.And];
      yield return ExpressionConstants.BinaryOperatorToString[BinaryOperator.Or];
    }

  }
}
