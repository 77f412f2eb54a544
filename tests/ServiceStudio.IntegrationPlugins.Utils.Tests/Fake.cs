using System.Reflection;

namespace ServiceStudio.IntegrationPlugins.Utils.Tests;

/// <summary>
/// A model object of the plugin API with only the members a test names: properties and
/// parameterless methods answer the given values, everything else its default.
/// </summary>
public class Fake : DispatchProxy
{
    private Dictionary<string, object> values = new();

    public static T Of<T>(params (string Member, object Value)[] members)
    {
        var proxy = Create<T, Fake>();
        ((Fake)(object)proxy).values = members.ToDictionary(m => m.Member, m => m.Value);
        return proxy;
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
        if (values.TryGetValue(name, out var value))
        {
            return value;
        }
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}
