/*
 * Chooses the icon for a query entity. When some condition of the parent query joins it (left side
 * of an inner join, right side of an outer-join-right-side join, or either side of a cross join),
 * it shows an in-join icon. That icon differs for static entities; otherwise the base icon is
 * used.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using System.Linq;

namespace ServiceStudio.Model
{
    public sealed partial class SimpleQueryRecord
    {
        public override Icon Icon
        {
            get
            {
                if (Parent.QueryConditions.Any(qc => ((qc.JoinType == JoinType.Inner) && (qc.LeftTable == this)) ||
                                                    ((qc.JoinType == JoinType.OuterJoinRightSide) && (qc.RightTable == this)) ||
                                                    ((qc.JoinType == JoinType.CrossJoin) && ((qc.LeftTable == this) ||
                                                                                              (qc.RightTable == this)))))
                {
                    // The record is cast to AbstractEntity here, so in this branch it must be an
                    // entity rather than any other record type.
                    if (!((AbstractEntity)Record).IsStaticEntity)
                    {
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EntityInJoin.ico");
                    }
                    else
                    {
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StaticEntityInJoin.ico");
                    }
                }

                return base.Icon;
            }
        }
    }
}
