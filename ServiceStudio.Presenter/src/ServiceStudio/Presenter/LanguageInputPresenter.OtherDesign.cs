// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from LanguageInputPresenter.cs; its two calls now pass the text as given, and it needs
// StyleReferences.StyleReferencePrefix, declared nowhere (nothing in the tree writes or reads "{Sty}.").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Presenter.Commands.FindCommands;
using static ServiceStudio.Presenter.Commands.PropertiesCommands;
using ServiceStudio.Presenter.LanguageValidators;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter {
    public partial class LanguageInputPresenter {
        // from LanguageInputPresenter.cs
        private static string ReplaceStyleReferenceToken(string text) {
            return text?.Replace(StyleReferences.StyleReferencePrefix, "{Sty}.");
        }
// ---- end of moved members ----
    }
}
