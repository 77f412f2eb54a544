/*
 * A message shown together with a list of options to choose among.
 */
namespace ServiceStudio.View
{
    public struct SelectOptionsDetails
    {
        public string message { get; set; }
        public SelectOptionInfo[] options { get; set; }
    }
}
