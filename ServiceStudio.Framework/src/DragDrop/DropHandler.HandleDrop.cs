/*
 * Routes a drop onto a target to the handler registered for the target's runtime type and the
 * relative location's runtime type. HandleDrop always asks the handler first in test-only mode,
 * and runs it again with the real parameters only when that test gives a result and the caller
 * asked for a real drop. HandleForType turns a drop into null when no handler matches, a model
 * object involved is not loaded, or the resulting DropType is outside the allowed set. Register
 * fills an exact-match dictionary; lookups walk the target's base types and fallback interfaces
 * and cache what they find in a second dictionary, which is cleared whenever a new IDropHandler
 * type is discovered. Both dictionaries are only touched under a lock on typeof(DropHandler).
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Presenter;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.CrashAPI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Presenter;
using ServiceStudio.Common.Observability;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.DragDrop
{
    // A type that can handle a drop onto a target
    public static class DropHandler
    {
        /// <summary>
        /// Builds the parameters from the dragged object as converted by ToBeDroppedInto for this
        /// target and presenter, with text merging allowed, the given target kept as the original
        /// drop target, and the flag for being inside a multiple-selection drag off.
        /// </summary>
        public static DropResult HandleDrop(PresenterContext presenterContext, IDraggableObject objectBeingDragged, IDropTarget dropTarget, IPresenter dropTargetPresenter, DropTargetRelativeLocation dropTargetRelativeLocation, AllowedDropTypes allowedDropTypes, bool testOnly, IDropLocationExtraInfo extraInfo)
        {
            var dropParameters = new DropParameters(objectBeingDragged.ToBeDroppedInto(dropTarget, dropTargetPresenter), dropTargetPresenter, allowedDropTypes, testOnly, extraInfo, true, dropTarget, false);

            DropResult result = HandleDrop(presenterContext, dropTarget, dropTargetRelativeLocation, dropParameters);

            // Handlers may write IntelliWarpErrorMessage on the parameters; only a real drop
            // reports a non-empty message as a scaffolding problem on the target aggregator.
            if (!testOnly && !dropParameters.IntelliWarpErrorMessage.IsEmpty())
            {
                presenterContext.TargetAggregator().SetProblemInScaffolding(dropParameters.IntelliWarpErrorMessage);
            }

            return result;
        }

        public static DropResult HandleDrop(PresenterContext presenterContext, IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
        {
            if (!dropParameters.TestOnly)
            {
                // Only real drops log their inputs up front; test-only calls log the same values
                // only when they throw, in the catch below.
                ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
                {
                    var tlp = presenterContext.TargetTopLevelPresenter.GetGeneralLogger();
                    tlp.LogOperation("Drop Target", dropTarget?.ToString());
                    tlp.LogOperation("Object Being Dragged", dropParameters.ObjectBeingDragged?.ToString());
                    tlp.LogOperation("Drop Target Presenter", dropParameters.DropTargetPresenter?.Id);
                    tlp.LogOperation("Drop Target Relative Location", dropTargetRelativeLocation?.ToString());
                    tlp.LogOperation("Allowed Drop Types", dropParameters?.AllowedDropTypes.ToString());
                    tlp.LogOperation("Allow To Merge Text", dropParameters?.AllowToMergeText.ToString());
                }), "DropHandler - HandleDrop");
            }

            try
            {
                var dropTargetType = dropTarget.GetType();
                // A test-only pass always runs first, even for a real drop, so a handler applies
                // changes only when the same inputs pass its own test. ForTestOnly hands back the
                // same instance when the parameters are already test-only.
                var dropResultNoBindings = HandleForType(dropTargetType, dropTarget, dropTargetRelativeLocation, dropParameters.ForTestOnly());
                if (dropResultNoBindings != null && !dropParameters.TestOnly)
                {
                    // Second pass with the real parameters; its result is returned as is, even if
                    // null after a successful test pass.
                    var result = HandleForType(dropTargetType, dropTarget, dropTargetRelativeLocation, dropParameters);
                    if (result != null)
                    {
                        // The telemetry parameters are built inside a lambda, so the joins over
                        // result objects run only if the logger asks for them.
                        DropHandlerLogger.Log(LogLevel.Information, "DragDrop - Successful Drop", () => new TelemetryParameters
                        {
                            { "DropType", result.Feedback.DropType.ToString() },
                            { "NewOrUpdatedObjectKinds", string.Join(", ", result.NewOrUpdatedObjectKinds.Select((k)=> k.BaseTagName).Distinct()) },
                            { "NewOrUpdatedObjects", string.Join(", ", result.NewOrUpdatedObjects.Select((k) => k.IdForTelemetry)) },
                            { "TextSelection", result.TextSelection },
                        });
                    }

                    return result;
                }

                // Reached for every test-only call and for real drops whose test pass found no
                // handler or was rejected; either way nothing was executed.
                return dropResultNoBindings;
            }
            catch
            {
                // Test-only failures are logged here before rethrowing, because real drops already
                // logged these values before the try.
                if (dropParameters.TestOnly)
                {
                    // An exception will only be swallowed by the final catch in PresenterContextExtensions.HandleDropInAggregator.
                    // We need this here to log whatever data we have here.
                    ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
                    {
                        var tlp = presenterContext.TargetTopLevelPresenter.GetGeneralLogger();
                        tlp.LogOperation("Drop Target", dropTarget?.ToString());
                        tlp.LogOperation("Object Being Dragged", dropParameters.ObjectBeingDragged?.ToString());
                        tlp.LogOperation("Drop Target Presenter", dropParameters.DropTargetPresenter?.Id);
                        tlp.LogOperation("Drop Target Relative Location", dropTargetRelativeLocation?.ToString());
                        tlp.LogOperation("Allowed Drop Types", dropParameters?.AllowedDropTypes.ToString());
                        tlp.LogOperation("Allow To Merge Text", dropParameters?.AllowToMergeText.ToString());
                    }), "DropHandler - HandleDrop");
                }

                throw;
            }
        }

        /// <summary>
        /// Returns null, rather than throwing, for a missing handler, an unloaded source or target
        /// model object, or a result whose DropType is not allowed; callers treat null as "cannot
        /// drop here".
        /// </summary>
        internal static DropResult HandleForType(Type dropTargetType, IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters)
        {
            // The key uses the runtime type of the relative location and matches it exactly, with
            // no walk over its base types.
            var dropHandler = GetHandlerForTargetType(dropTargetType, dropTargetRelativeLocation.GetType());
            if (dropHandler == null)
            {
                return null;
            }

            // Only AbstractObject instances have a load check; other draggable objects pass
            // straight through.
            var sourceObj = dropParameters.ObjectBeingDragged as AbstractObject;
            if (sourceObj != null && !sourceObj.IsLoaded)
            {
                DropHandlerLogger.Log(LogLevel.Warning, "DragDrop Assertion Failed - ObjectBeingDragged", () => new TelemetryParameters { { "ObjectBeingDragged", sourceObj.ToLogInfo() } });
                return null;
            }

            var targetObj = dropTarget as AbstractObject;
            if (targetObj != null && !targetObj.IsLoaded)
            {
                DropHandlerLogger.Log(LogLevel.Warning, "DragDrop Assertion Failed - DropTarget", () => new TelemetryParameters { { "DropTarget", targetObj.ToLogInfo() } });
                return null;
            }

            // A TestStub that has an Action is handled as that Action; ForDifferentObject copies
            // every other parameter unchanged.
            if (dropParameters.ObjectBeingDragged is TestStub testStub && testStub.Action != null)
            {
                dropParameters = dropParameters.ForDifferentObject(testStub.Action);
            }

            var dropResult = dropHandler.Handle(dropTarget, dropTargetRelativeLocation, dropParameters);
            // A handler returning a DropType outside the allowed set has its result dropped and a
            // warning logged.
            if (dropResult != null && !IsDropValid(dropResult.Feedback.DropType, dropParameters.AllowedDropTypes))
            {
                DropHandlerLogger.Log(LogLevel.Warning, "DragDrop Assertion Failed - Invalid DropType", () => new TelemetryParameters { { "DropType", dropResult.Feedback.DropType }, { "AllowedDropTypes", dropParameters.AllowedDropTypes } });
                return null;
            }

            return dropResult;
        }

        /// <summary>
        /// Maps each DropType to the AllowedDropTypes flag group that must be set. Example: with
        /// only CopyOrCreate allowed, Move gives false and Replace gives true, since Replace
        /// accepts either CopyOrCreate or LinkCreateOrLinkUpdate. Any is always accepted, and a
        /// DropType with no case throws.
        /// </summary>
        private static bool IsDropValid(DropType dropType, AllowedDropTypes allowedDropTypes)
        {
            switch (dropType)
            {
                case DropType.Open:
                case DropType.Move:
                    return AllowedDropTypes.MoveOrOpen.IsSetIn(allowedDropTypes);
                case DropType.Copy:
                case DropType.Create:
                    return AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes);
                case DropType.LinkCreate:
                case DropType.LinkUpdate:
                    return AllowedDropTypes.LinkCreateOrLinkUpdate.IsSetIn(allowedDropTypes);
                case DropType.Replace:
                    return (AllowedDropTypes.CopyOrCreate | AllowedDropTypes.LinkCreateOrLinkUpdate).IsSetIn(allowedDropTypes);
                case DropType.Any:
                    return true;
                default:
                    throw new InvalidOperationException($"There's a case missing in this switch: {dropType}");
            }
        }

        #region Registering

        /// <summary>
        /// Clears the lookup cache whenever a new IDropHandler type appears, so a cached base-type
        /// match is dropped once a more specific handler may exist.
        /// </summary>
        static DropHandler()
        {
            AutoRegistryType.Loader.OnNewTypeDiscovered += (obj) =>
            {
                if (obj is IDropHandler)
                {
                    lock (typeof(DropHandler))
                    {
                        handlersForTargetTypes.Clear();
                    }
                }
            };
        }

        /// <summary>
        /// Only classes that implement IDropTarget may be targets, except IImportTarget and
        /// IAggregatorDropTarget, which are accepted as interfaces. Registering a second handler
        /// for the same target and location pair throws.
        /// </summary>
        internal static void Register(IDropHandler dropHandler)
        {
            lock (typeof(DropHandler))
            {
                if (dropHandler.DropTargetType.IsInterface && dropHandler.DropTargetType != typeof(ServiceStudio.Import.IImportTarget) && dropHandler.DropTargetType != typeof(IAggregatorDropTarget))
                {
                    throw new InvalidOperationException($"{dropHandler.DropTargetType.Name} is an interface. We cannot have drag & drop handlers to interfaces.");
                }

                if (dropHandler.DropTargetType != typeof(ServiceStudio.Import.IImportTarget)
                    && dropHandler.DropTargetType != typeof(IAggregatorDropTarget)
                    && !dropHandler.DropTargetType.GetInterfaces().Contains(typeof(IDropTarget)))
                {
                    throw new InvalidOperationException($"{dropHandler.DropTargetType.Name} does not implement IDropTarget. We can only have drag & drop handlers to IImportTarget or objects that implement IDropTarget.");
                }

                // Lookup matches the location type exactly, so a subclass of a location type would
                // never reach a handler registered for its parent; requiring sealed direct
                // subclasses rules that case out.
                if ((dropHandler.DropTargetRelativeLocationType.BaseType != typeof(DropTargetRelativeLocation)
                    || !dropHandler.DropTargetRelativeLocationType.IsSealed))
                {
                    throw new InvalidOperationException($"{dropHandler.DropTargetRelativeLocationType.Name} is not a sealed direct DropTargetRelativeLocation subclass.");
                }

                var key = Pair.Create(dropHandler.DropTargetType, dropHandler.DropTargetRelativeLocationType);

                if (!handlers.ContainsKey(key))
                {
                    handlers.Add(key, dropHandler);
                }
                else
                {
                    throw new InvalidOperationException($"We cannot have more than one drag & drop handler to {dropHandler.DropTargetType.Name} of type {dropHandler.DropTargetRelativeLocationType.Name}.");
                }
            }
        }

        /// <summary>
        /// Walks from the target type up through its base types, including object. When the chain
        /// ends on a class, it tries IAggregatorDropTarget if the target implements it, otherwise
        /// IImportTarget. When it ends on an interface, it tries IImportTarget. Example: a class C
        /// deriving from B, with no match on C, B or object, next tries IAggregatorDropTarget, then
        /// IImportTarget, then returns null.
        /// </summary>
        private static IDropHandler GetHandlerForTargetType(Type dropTargetType, Type dropTargetRelativeLocationType)
        {
            lock (typeof(DropHandler))
            {
                var key = Pair.Create(dropTargetType, dropTargetRelativeLocationType);
                if (!handlersForTargetTypes.TryGetValue(key, out var dropHandler))
                {
                    var currentTargetType = dropTargetType;
                    while (currentTargetType != null && !handlers.TryGetValue(Pair.Create(currentTargetType, dropTargetRelativeLocationType), out dropHandler))
                    {
                        if (currentTargetType == typeof(ServiceStudio.Import.IImportTarget))
                        {
                            // IImportTarget is the last fallback, so a miss there ends the search;
                            // this null is returned without being cached.
                            return null;
                        }
                        var previousTargetType = currentTargetType;
                        currentTargetType = currentTargetType.BaseType;
                        if (currentTargetType == null && previousTargetType.IsInterface)
                        {
                            currentTargetType = typeof(ServiceStudio.Import.IImportTarget);
                        }
                        else if (currentTargetType == null)
                        {
                            // The interface is looked up by its name, not by its type.
                            currentTargetType = dropTargetType.GetInterface("IAggregatorDropTarget") ?? typeof(ServiceStudio.Import.IImportTarget);
                        }
                    }
                    // Only a found handler reaches this line, because every other path returns at
                    // the IImportTarget check. It is cached under the original pair, so later
                    // lookups skip the walk.
                    handlersForTargetTypes.Add(key, dropHandler);
                }
                return dropHandler;
            }
        }

        #endregion // Registering

        #region Private

        private static readonly Logger DropHandlerLogger = new Logger("cd48e054-7d5e-594c-96ad-2c139c554412", Runtime.Instance, null, null);
        /// <summary>
        /// Exact registrations from Register, keyed by target type and location type.
        /// </summary>
        private static readonly IDictionary<Pair<Type, Type>, IDropHandler> handlers = new Dictionary<Pair<Type, Type>, IDropHandler>();
        /// <summary>
        /// Lookup results derived from the exact registrations; the discovery handler in the static
        /// constructor clears them.
        /// </summary>
        private static readonly IDictionary<Pair<Type, Type>, IDropHandler> handlersForTargetTypes = new Dictionary<Pair<Type, Type>, IDropHandler>();

        #endregion // Private
    }
}
