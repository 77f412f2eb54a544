#region


using System.Runtime.CompilerServices;

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// The values are implicit and take their meaning from their order.
    /// </summary>
    public enum CssPropertySource { Inline, Inherited, Class, FromHtmlAttribute, FromIdentifier /* chosen: the tree holds no value for this */ }
}
