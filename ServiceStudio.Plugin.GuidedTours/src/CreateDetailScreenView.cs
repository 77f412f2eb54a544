/*
 * Hosts the detail-screen view under the native object name CreateDetailScreen, and passes the
 * accelerator flag and the accelerator name to its ViewHost base as keyed values, along with the
 * script path and module name.
 */
using ServiceStudio.Plugin.GuidedTours;
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.GuidedTours
{
public class CreateDetailScreenView: ViewHost, ICreateDetailScreenView
{
    public bool CreateDetailFromAccelerator { get; set; }
    public string AcceleratorName { get; set; }
    protected override string MainJsSource
    {
        get { return "/ServiceStudio.Plugin.GuidedTours/Generated/CreateDetailScreen.view.js"; }
    }
    protected override string NativeObjectName
    {
        get { return "CreateDetailScreen"; }
    }
    protected override string ModuleName
    {
        get { return "CreateDetailScreen.view"; }
    }

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    /// <summary>
    /// A new array is built on each read, so it holds the property values current at that moment.
    /// The keys are fixed string literals, so renaming a C# property leaves them unchanged, and an
    /// unset AcceleratorName is passed as null.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues
    {
        get
        {
            return new[]
            {
            new KeyValuePair<string, object>("createDetailFromAccelerator", this.CreateDetailFromAccelerator), 
            new KeyValuePair<string, object>("acceleratorName", this.AcceleratorName)
            };
        }
    }

    private class Properties: IProperties
    {
        protected CreateDetailScreenView Owner { get; }

        public Properties(CreateDetailScreenView owner)
        {
            this.Owner = owner;
        }


    }
}
}
