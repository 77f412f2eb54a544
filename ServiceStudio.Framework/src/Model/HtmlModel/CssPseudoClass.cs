/*
 * Numbers CSS pseudo-classes and pseudo-elements 1 to 8 with None as 0. The values are sequential,
 * not flag bits.
 */
namespace ServiceStudio.Model.HtmlModel {
    public enum CssPseudoClass {
        None = 0,
        Link = 0x0001,
        Visited = 0x0002,
        Hover = 0x0003,
        Active = 0x0004,
        Before = 0x0005,
        After = 0x0006,
        FirstLine = 0x0007,
        FirstLetter = 0x0008
    }

}
