/*
 * Keeps a theme's layout rectangle (SocLeft, SocTop, SocRight, SocBottom) positioned against the
 * web flows that refer to it. SocGetReferersDependencies narrows ObjReferers to the flows that
 * count for this theme. The compliance check tests each of those flows against the rectangle.
 * SocFix moves the rectangle only when that check fails. LoopTheme reports whether any theme of
 * the owning eSpace has a loop.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;

    using BridaNia.ObjectKeys;

    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Model;

    using static BridaNia.Model.Backend.__Internal;
    using static ServiceStudio.UI.Common.Workflow.WorkflowUIElementsPalette;

    public abstract partial class AbstractTheme
    {
        /// <summary>
        /// The condition holds when BaseTheme is this theme, or when BaseTheme is null and this
        /// theme is the eSpace default. In that case current-theme and system-defined flows both
        /// count; otherwise only system-defined flows do.
        /// </summary>
        private bool IsThemeWebFlow(IWebFlow webFlow)
        {
            if ((this.BaseTheme ?? (object)this.OwnerESpace.DefaultTheme) == this)
            {
                return webFlow.IsCurrentTheme || webFlow.IsSystemDefinedTheme;
            }

            return webFlow.IsSystemDefinedTheme;
        }

        private List<IWebFlow> SocGetReferersDependencies()
        {

            List<IWebFlow> webFlowsDependencies = new List<IWebFlow>();
            foreach (IObject Ref in ObjReferers())
            {
                // Referers that are not web flows are skipped.
                if ((Ref is IWebFlow) && IsThemeWebFlow(Ref as IWebFlow))
                {
                    webFlowsDependencies.Add(Ref as IWebFlow);
                }
            }

            return webFlowsDependencies;

        }

        /// <summary>
        /// Returns false at the first flow lying wholly right of, below, above or left of the
        /// rectangle; an empty list gives true. The tests are not symmetric: a flow whose left edge
        /// equals the theme's right edge passes, but one whose right edge equals the theme's left
        /// edge fails.
        /// </summary>
        private bool SocIsInComplianceToReferersDependencies()
        {

            List<IWebFlow> webFlowsDependencies = SocGetReferersDependencies();
            foreach (IWebFlow webFlow in webFlowsDependencies)
            {
                if (webFlow != null && webFlow.SocLeft > SocRight)
                {
                    return false;
                }

                if (webFlow != null && webFlow.SocTop > SocBottom)
                {
                    return false;
                }

                if (webFlow != null && webFlow.SocTop + webFlow.SocHeight <= SocTop)
                {
                    return false;
                }

                if (webFlow != null && webFlow.SocLeft + webFlow.SocWidth <= SocLeft)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each qualifying flow in turn moves the crossed edge and then recomputes the opposite
        /// edge from SocWidth or SocHeight. Later flows can move the rectangle again, and earlier
        /// flows are not rechecked.
        /// </summary>
        public void SocFix()
        {
            if (SocIsInComplianceToReferersDependencies())
            {
                return;
            }

            List<IWebFlow> webFlowsDependencies = this.SocGetReferersDependencies();
            webFlowsDependencies?.ForEach(webFlow =>
            {
                // Example: flow Left 400, theme Right 300, Width 80 gives Right 400 and
                // Left 320.
                if (webFlow != null && webFlow.SocLeft > SocRight)
                {
                    SocRight = webFlow.SocLeft;
                    SocLeft = SocRight - SocWidth;
                }

                // Example: flow Top 500, theme Bottom 450, Height 60 gives Bottom 500 and Top 440.
                if (webFlow != null && webFlow.SocTop > SocBottom)
                {
                    SocBottom = webFlow.SocTop;
                    SocTop = SocBottom - SocHeight;
                }
                // This test reads the SocTop that may have just been set above, so the order of
                // the four checks matters. Example: flow Top 100, Height 50, theme Top 200, Height
                // 60 gives Top 150 and Bottom 210.
                if (webFlow != null && webFlow.SocTop + webFlow.SocHeight <= SocTop)
                {
                    SocTop = webFlow.SocTop + webFlow.SocHeight;
                    SocBottom = SocTop + SocHeight;
                }
                if (webFlow != null && webFlow.SocLeft + webFlow.SocWidth <= SocLeft)
                {
                    SocLeft = webFlow.SocLeft + webFlow.SocWidth;
                    SocRight = SocLeft + SocWidth;
                }
            });
        }
        /// <summary>
        /// True as soon as any theme in the owning eSpace reports HasLoop, not only this one; false
        /// when no theme does.
        /// </summary>
        public bool LoopTheme
        {
            get
            {
                foreach (ITheme theme in OwnerESpace.Themes)
                {
                    if (theme.HasLoop)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
