namespace ServiceStudio.Framework.Merge
{
    /// <summary>
    /// Both is 3, which is Local | Foreign.
    /// </summary>
    public enum MergeUnitCheck
    {
        None = 0,
        Local = 1,
        Foreign = 2,
        Both = 3
    }
}
