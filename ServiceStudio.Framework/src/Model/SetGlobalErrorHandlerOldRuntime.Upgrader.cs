/*
 * Moves the exception handler from each theme's error-handling flow onto the theme itself, for the
 * themes used by web flows with reference themes. Themes are collected from the qualifying flows,
 * and a flow without a theme falls back to the default theme. Nothing changes unless at least one
 * of those themes has an error-handling flow with a flow exception handler.
 */
using System.Diagnostics.Contracts;
using DataTypeElement = ServiceStudio.Model.Structures.DataTypeElement;
using StructureElement=ServiceStudio.Model.Structures.DataTypeElement;
using Model = BridaNia.Model.Implementation.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using ServiceStudio.Model.Signatures;
using EntityAttribute = ServiceStudio.Model.Entities.EntityPhysicalAttribute;
using Ste=BridaNia.MetaModel.Enumerations.SqlTypeEnum;
using Cp = BridaNia.Model.Implementation.CoreProperty;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using FixedKeys = BridaNia.Model.Implementation.FixedKeys;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{

		private static partial class Upgrader
		{
			private static partial class SetGlobalErrorHandlerOldRuntime
			{
				// Moved from ESpace.NestedTypeDeclarations.cs: another design of this upgrader's entry (GetNonObsoleteObjectsOfType, ThemesManager
				// exist nowhere). The built entry (moved to ESpace.Upgrader.SetGlobalErrorHandlerOldRuntime.cs, beside the InnerUpgrade it calls) came from here.
                #region internal static void Upgrade(ESpace eSpace)
                internal static void Upgrade(ESpace eSpace)
                {
                    // A flow qualifies when its own theme is a reference theme, or when it has
                    // none and the eSpace default theme is one.
                    var webFlows = from o in eSpace.GetNonObsoleteObjectsOfType<Flows.WebFlow>()
                                   where o.Theme is ReferenceTheme || (o.Theme == null && eSpace.DefaultTheme is ReferenceTheme)
                                   select o;

                    var defaultTheme = ThemesManager.Instance.GetDefaultTheme(eSpace);

                    // Null themes become defaultTheme; OfType drops anything that is not a Theme,
                    // nulls included, and Distinct collapses themes shared by several flows.
                    var themes = webFlows.Select(flow => flow.Theme)
                                         .Select(theme => theme ?? defaultTheme)
                                         .OfType<Theme>()
                                         .Distinct()
                                         .ToList();

                    // Only whether some handler exists matters; the value found serves just as the
                    // guard below.
                    var flowExceptionHandler = themes.Select(theme => theme.ErrorHandlingFlow)
                                                     .Where(flow => flow != null && flow.FlowExceptionHandler != null)
                                                     .Select(flow => flow.FlowExceptionHandler)
                                                     .FirstOrDefault();

                    if (flowExceptionHandler == null)
                        return;

                    themes.Apply(t =>
                    {
                        if (t.ErrorHandlingFlow != null)
                        {
                            // Every collected theme with an error-handling flow is converted, and
                            // OnExceptionHandler takes that flow's handler even when it is null.
                            t.OnExceptionHandler = t.ErrorHandlingFlow.FlowExceptionHandler;
                            t.ErrorHandlingFlow = null;
                        }
                    });
                    #endregion
                }

			}
		}
	}
}
