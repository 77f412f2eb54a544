/*
 * Tells whether the EULA is new and lets it be accepted.
 */
namespace ServiceStudio.Presenter.Eula
{
    public interface IEulaVersionManager
    {
        bool IsEulaNew { get; }

        void Accept(); 
    }
}
