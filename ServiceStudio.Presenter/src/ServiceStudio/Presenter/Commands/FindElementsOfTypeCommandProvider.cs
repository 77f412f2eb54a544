/*
 * Builds a debug-only menu of commands that each list every child of one model type under the
 * selected object. GetCommands filters the element-selector types to those the target may contain,
 * gives each a readable name, sorts them and wraps each in a FindAllChildrenOfType command.
 * Running that command opens a Find Results pane and feeds it one result per matching child. Both
 * the "may have" check and the child lookup call generic ModelExtensions methods by reflection,
 * and the closed delegates are cached per type in two static dictionaries guarded by locks.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class FindCommands
    {
        public sealed partial class FindElementsOfTypeCommandProvider : AutoRegistryCommandProvider<FindElementsOfTypeCommandProvider>
        {
            protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
            {
                var ownerTarget = target as AbstractObject;
                // Outside debug mode, or when the target is not an AbstractObject, the menu is
                // empty.
                if (!Runtime.Instance.DebugMode || ownerTarget == null)
                {
                    return Enumerable.Empty<ICommand>();
                }

                // Drops EventSpace/EventSpaceElement implementers, types whose base type is named
                // ValueType, types nested in UnitTestCase/UnitTestSuite unless the owning eSpace
                // allows tests, AbstractType subclasses, AnonymousStructure, and any type the
                // target cannot contain. The display name strips the namespace and turns '+' into
                // '.', so "ServiceStudio.Model.Foo+Bar" becomes "Foo.Bar".
                return from t in AbstractObject.TypesForESpaceElementSelector
                       where t.GetInterface("EventSpace`1") == null
                       where t.GetInterface("EventSpaceElement`1") == null
                       where t.BaseType == null || t.BaseType.Name != "ValueType"
                       where ownerTarget.OwnerESpace.AllowTests || t.DeclaringType == null || !t.DeclaringType.Name.IsOneOf("UnitTestCase", "UnitTestSuite")
                       where !typeof(AbstractType).IsAssignableFrom(t)
                       where t != typeof(AnonymousStructure)
                       where MayHaveChildrenOfType(ownerTarget, t)
                       select new { Type = t, TypeName = t.FullName.Replace("ServiceStudio.Model.", "").Replace('+', '.').Replace("BridaNia.Model.AbstractType+", "").Replace("AbstractObjectModel+", "") } into a
                       select new
                       {
                           a.Type,
                           a.TypeName,
                           ObjectKind = a.Type.IsAbstract || !AbstractObjectKind.TryGetWithTagName(a.TypeName, out var kind) ? null : kind
                       } into c
                       orderby c.Type.IsInterface ? ("[I] " + c.TypeName) : c.Type.IsAbstract ? ("[A] " + c.TypeName) : c.TypeName
                       select (ICommand)new FindAllChildrenOfType(c.Type, c.TypeName, c.ObjectKind);
            }

            /// <summary>
            /// Closes the first member named MayHaveChildrenOfType over the given type and turns it
            /// into a one-argument delegate, building it once per type.
            /// </summary>
            private static bool MayHaveChildrenOfType(AbstractObject target, Type type)
            {
                Func<AbstractObject, bool> func;
                // The cache is a shared static Dictionary, so lookup and insert happen under its
                // lock, while the delegate itself runs after the lock is released.
                lock (MayHaveChildrenCache)
                {
                    if (!MayHaveChildrenCache.TryGetValue(type, out func)) {
                        func = ((MethodInfo)typeof(ModelExtensions).GetMember("MayHaveChildrenOfType")[0]).MakeGenericMethod(type).ToOneParameterStaticMethodFunc<AbstractObject, bool>();
                        MayHaveChildrenCache.Add(type, func);
                    }
                }

                return func(target);
            }

            /// <summary>
            /// Same caching pattern as MayHaveChildrenOfType, but the delegate returns the matching
            /// children as a non-generic sequence.
            /// </summary>
            private static IEnumerable GetAllChildrenOfType(AbstractObject target, Type type)
            {
                Func<AbstractObject, IEnumerable> func;
                lock (AbstractObjects2)
                {
                    if (!AbstractObjects2.TryGetValue(type, out func)) {
                        func = ((MethodInfo)typeof(ModelExtensions).GetMember("GetAllChildrenOfType")[0]).MakeGenericMethod(type).ToOneParameterStaticMethodFunc<AbstractObject, IEnumerable>();
                        AbstractObjects2.Add(type, func);
                    }
                }

                return func(target);
            }

            /// <summary>
            /// Keyed by model type; filled lazily and never cleared.
            /// </summary>
            private static Dictionary<Type, Func<AbstractObject, bool>> MayHaveChildrenCache = new Dictionary<Type, Func<AbstractObject, bool>>();

            private static Dictionary<Type, Func<AbstractObject, IEnumerable>> AbstractObjects2 = new Dictionary<Type, Func<AbstractObject, IEnumerable>>();

            [Command(InteractionType.ServerMenu, IsReadOnly =true, IsAvailableInMerge = false)]
            public sealed class FindAllChildrenOfType : ParameterizedCommand<AbstractObject>
            {
                /// <summary>
                /// Type to search for, its display name and its optional kind, fixed when
                /// GetCommands creates the command.
                /// </summary>
                private readonly Type type;
                private readonly string typeName;
                private readonly AbstractObjectKind objectKind;

                public FindAllChildrenOfType(Type type, string typeName, AbstractObjectKind kind)
                {
                    this.type = type;
                    this.typeName = typeName;
                    objectKind = kind;
                }

                protected override string GetDisplayName(AbstractObject target, IPresenter targetPresenter)
                {
                    return this.typeName;
                }

                protected override string GetParentDisplayName(AbstractObject target, IPresenter targetPresenter)
                {
                    // Groups the menu entries by kind of type, e.g. "From Current Module:
                    // Abstract".
                    return "From Current Module: " + (this.type.IsInterface ? "Interface" : (this.type.IsAbstract ? "Abstract" : "Type"));
                }

                protected override Icon GetIcon(AbstractObject target, IPresenter targetPresenter)
                {
                    if (this.objectKind != null) return this.objectKind.Icon;
                    return Icon.Empty;
                }

                protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
                {
                    IAggregatorPresenter aggregatorPresenter = targetPresenter.Aggregator();

                    //We create a new Find Results pane
                    IFindResultsPanePresenter findResultsPanePresenter = aggregatorPresenter.BottomPanePresenter.GetFindResultsPanePresenter(target.OwnerESpace, this.typeName + ":" + target.DisplayNameWithKind(), null, false);

                    //The Action to create the new find

                    FindCommands.RunFindOperation(aggregatorPresenter, "Find " + this.typeName + " instances", findResultsPanePresenter, onCompleteSuccess => EnumerateChildActions(onCompleteSuccess, target), false, true, default(System.Threading.CancellationToken));

                    // The results are shown in the pane rather than returned.
                    return null;
                }

                /// <summary>
                /// Fetches all children of the type under current, sorts them with
                /// HierarchicalCompare, and yields one deferred action per child that reports it as
                /// a FindResult through onCompleteSuccess.
                /// </summary>
                private IEnumerable<Action> EnumerateChildActions(Action<FindResult> onCompleteSuccess, AbstractObject current)
                {
                    foreach (AbstractObject aod in FindCommands.FindElementsOfTypeCommandProvider.GetAllChildrenOfType(current, this.type).Cast<AbstractObject>().OrderBy(a => a, Comparer<AbstractObject>.Create(ModelExtensions.HierarchicalCompare)))
                    {
                        // Each action captures its own child, so it reports that child even if it
                        // runs after the loop has moved on.
                        AbstractObject tempResult = aod;
                        yield return delegate ()
                        {
                            onCompleteSuccess(new FindResult(null, tempResult, tempResult, null, tempResult, null, null, null, null, 0, null, null, false));
                        };
                    }
                }
            }
        }
    }
}
