// Global usings for ServiceStudio.Plugin.TraditionalToReactive alone: ESpaceConverter and the widget converters use the base System types without usings of their own.
global using System;
global using System.Collections.Generic;
global using System.Linq;
global using System.Threading;
