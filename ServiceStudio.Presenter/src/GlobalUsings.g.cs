global using global::Avalonia;
global using global::Avalonia.Controls;
global using global::JetBrains.Annotations;
global using global::BridaNia.Internal.Db;
global using global::BridaNia.MetaModel;
global using global::BridaNia.MetaModel.Enumerations;
global using global::BridaNia.ObjectKeys;
global using global::BridaNia.RuntimeCommon;
global using global::ServiceStudio.AI;
global using global::ServiceStudio.Common;
global using global::ServiceStudio.Model;
global using global::ServiceStudio.Model.PropertyDescriptors;
global using static global::ServiceStudio.Model.ScriptFlows;
global using static global::ServiceStudio.Model.ScriptFlows.Tutorial;
global using global::ServiceStudio.Presenter;
global using global::ServiceStudio.ServerCommunications.API;
global using global::ServiceStudio.Telemetry;
global using global::ServiceStudio.UserSettings;
global using global::System;
global using global::System.Collections;
global using global::System.Collections.Concurrent;
global using global::System.Collections.Generic;
global using global::System.ComponentModel;
global using global::System.Diagnostics;
global using global::System.Drawing;
global using global::System.Linq;
global using global::System.Reflection;
global using global::System.Runtime.CompilerServices;
global using global::System.Text;
global using global::System.Threading;
global using Encoding = global::System.Text.Encoding;
// Names that two imported namespaces both hold: the presenters mean the model's types (no file of this project uses
// System.ComponentModel.PropertyDescriptor or System.Drawing.Icon; the Should* checks are called through
// ServiceStudio.CrashAPI.DebugExtensions by their full name).
global using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
global using Icon = global::ServiceStudio.Model.Icon;
global using DebugExtensions = global::BridaNia.RuntimeCommon.DebugExtensions;
