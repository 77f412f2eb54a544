namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithWebStyleSheet
    {
        AbstractStyleSheet StyleSheet { get; }
    }
}
