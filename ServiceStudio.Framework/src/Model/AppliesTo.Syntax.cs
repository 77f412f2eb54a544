using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using System;
using System.Drawing.Drawing2D;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
	using Import;
	using Interfaces;
	using BridaNia.Model.Implementation;
	using BridaNia.ObjectKeys;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
}
