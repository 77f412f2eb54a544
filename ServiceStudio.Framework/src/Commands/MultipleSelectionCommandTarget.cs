/*
 * Wraps a selection of two or more command targets as one ICommandTarget, keeping each target
 * paired with the AbstractObject behind it. The static Select builds those pairs, unwrapping
 * ICommandTargetWrapper targets so that the paired object is the wrapped target. The constructors
 * copy the pairs into one array, which the properties then read in selection order.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio;

namespace ServiceStudio.Commands
{
    public sealed partial class MultipleSelectionCommandTarget :
        ICommandTarget
    {
        /// <summary>
        /// Each pair's First is the target as selected and its Second is the model object, which is
        /// null when neither the target nor its wrapped target is an AbstractObject.
        /// </summary>
        private readonly Pair<ICommandTarget, AbstractObject>[] SelectedObjects;

        public IEnumerable<AbstractObject> Objects
        {
            get
            {
                // Lazy projection that is re-evaluated on each enumeration, so it can yield null
                // entries for targets that have no model object.
                return from o in SelectedObjects
                       select o.Second;
            }
        }

        public IEnumerable<ICommandTarget> Targets
        {
            get
            {
                return from o in SelectedObjects
                       select o.First;
            }
        }

        public IEnumerable<Pair<ICommandTarget, AbstractObject>> TargetsAndObjects
        {
            get
            {
                // Returns the stored array itself rather than a projection of it.
                return SelectedObjects;
            }
        }

        public MultipleSelectionCommandTarget(IEnumerable<AbstractObject> targets)
            : this(Select(targets.Cast<ICommandTarget>()))
        {
        }

        public MultipleSelectionCommandTarget(IEnumerable<Pair<ICommandTarget, AbstractObject>> targets)
        {
            // The selection must hold at least two items, and IsEmptyOrSingle is checked before
            // the copy below.
            DebugExtensions.MustBeFalse(targets.IsEmptyOrSingle());

            SelectedObjects = targets.ToArray();
        }
        
        public static IEnumerable<Pair<T, AbstractObject>> Select<T>(IEnumerable<T> targets) where T : ICommandTarget
        {
            return targets.Select(target =>
            {
                if (target is ICommandTargetWrapper targetWrapper)
                {
                    return Pair.Create(target,
                        (object)targetWrapper.WrappedCommandTarget as AbstractObject);
                }
                else
                {
                    return Pair.Create(target, (object)target as AbstractObject);
                }
            });
        }

        /// <summary>
        /// The eSpace is taken from the first selected object only; the others are assumed to share
        /// it, and when the first pair has no object the target's own eSpace is used.
        /// </summary>
        ESpace ICommandTarget.OwnerESpace
        {
            get { var first = SelectedObjects.First(); return first.Second != null ? first.Second.OwnerESpace : first.First.OwnerESpace; }
        }
    }
}
