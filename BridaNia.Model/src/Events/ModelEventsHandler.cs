namespace BridaNia.Model.Events {
    /// <summary>
    /// Base of the handlers that care about one kind of object: each event reaches the typed method only
    /// for objects of type T that AppliesTo accepts.
    /// </summary>
    public abstract class ModelEventsHandler<T> : IModelEventsHandler where T : IObjectSignature {
        protected virtual bool AppliesTo(T obj) => true;

        protected virtual void CreatedObject(T obj) { }
        protected virtual void DeletingObject(T obj) { }
        protected virtual void DeletedObject(T obj) { }
        protected virtual void MergedObject(T obj) { }
        protected virtual void FixOnImport(T obj) { }
        protected virtual void ChangingName(T obj) { }

        void IModelEventsHandler.CreatedObject(IObject obj) {
            if (obj is T t && AppliesTo(t)) CreatedObject(t);
        }

        void IModelEventsHandler.DeletingObject(IObject obj) {
            if (obj is T t && AppliesTo(t)) DeletingObject(t);
        }

        void IModelEventsHandler.DeletedObject(IObject obj) {
            if (obj is T t && AppliesTo(t)) DeletedObject(t);
        }

        void IModelEventsHandler.MergedObject(IObject obj) {
            if (obj is T t && AppliesTo(t)) MergedObject(t);
        }

        void IModelEventsHandler.FixOnImport(IObject obj) {
            if (obj is T t && AppliesTo(t)) FixOnImport(t);
        }

        void IModelEventsHandler.ChangingName(IObject obj) {
            if (obj is T t && AppliesTo(t)) ChangingName(t);
        }
    }
}
