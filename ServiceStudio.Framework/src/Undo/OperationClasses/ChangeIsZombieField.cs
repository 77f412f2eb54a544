#nullable disable
using BridaNia.Model.Plugins;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class ChangeIsZombieField : ChangeField<AbstractObject, bool>
    {
        private ChangeIsZombieField(AbstractObject obj)
            : base(obj, o => o.IsZombie, (o, value) => o.IsZombie = value)
        { }

        /// <summary>
        /// Dispose does nothing on purpose, which leaves the recorded old zombie value alive in the
        /// undo stack.
        /// </summary>
        public override void Dispose()
        {
            // ignore the command here. otherwise we'll have the old value of the isZombie field kept in the UndoStack forever
        }

        public override string ToString()
        {
            return "ChangeIsZombieField " + Obj?.ToString();
        }

        /// <summary>
        /// The operation is registered against the owning eSpace instance id rather than the object
        /// itself.
        /// </summary>
        public static void Create(AbstractObject obj)
        {
            CreateAndAdd(obj.OwnerESpace.InstanceId, () => new ChangeIsZombieField(obj));
        }
    }
}
