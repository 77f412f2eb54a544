namespace ServiceStudio.View
{
    /// <summary>
    /// A notice shown over a data grid.
    /// </summary>
    public class DataGridNotice
    {
        public string icon { get; set; }
        public string message { get; set; }
    }
}
