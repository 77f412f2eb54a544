// Left out of the build (see ServiceStudio.Framework.csproj): the Branches and Condition members of
// NRWebWidgetInterfaces.IIf, of another design: neither NRWebWidgets.If nor NRWebWidgets.ReferenceIf holds them in
// this form (get/set, IList<ReferenceIfBranch>) and nothing reads them through IIf. Moved here unchanged from
// NRWebWidgets.ReferenceCustomWidgetAndReferenceIf.cs.
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces {
public static partial class NRWebWidgetInterfaces
{
    /// <summary>
    /// Defines the methods that ReferenceIf must implement.
    /// </summary>
    public partial interface IIf : NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget {
        /// <summary>
        /// Signature of the Branches (List Of <see cref="ReferenceIfBranch"/>).
        /// This property resides on <see cref="ReferenceIf">.
        /// </summary>
        IList<ServiceStudio.Model.NRWebWidgets.ReferenceIfBranch> Branches {
            // Branches holds the alternatives of the If, and in server-side design mode one of
            // them is the system-structure branch.
            get;
            set;
        }

        /// <summary>
        /// Signature of the Condition (<see cref="ServiceStudio.Expressions.AbstractExpression"/>).
        /// This property resides on <see cref="ReferenceIf">.
        /// </summary>
        ServiceStudio.Expressions.AbstractExpression Condition {
            get;
            set;
        }
    }
}
}
