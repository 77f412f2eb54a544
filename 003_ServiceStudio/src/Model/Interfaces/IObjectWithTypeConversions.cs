namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTypeConversions : IObject
    {
        /// <summary>
        /// Recomputes the type conversions of the object's expressions (all of them when force).
        /// </summary>
        void RefreshTypeConversions(bool force);
    }
}
