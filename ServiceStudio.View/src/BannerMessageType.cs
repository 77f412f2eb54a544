/*
 * Three banner severities, with Info as the zero default value.
 */
using System.Runtime.CompilerServices;
namespace ServiceStudio.View
{
    public enum BannerMessageType
    {
       Info,
       Warning,
       Error
    }
}
