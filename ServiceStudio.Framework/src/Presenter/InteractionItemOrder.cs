/*
 * A two-level sort key: orders compare by group first, then by position within the group. The +
 * operator nests a sub-order inside a parent order.
 */
using System;

namespace ServiceStudio.Presenter
{
    public struct InteractionItemOrder : IComparable<InteractionItemOrder>
    {
        private float groupOrder;
        public float GroupOrder => groupOrder;

        private float inGroupOrder;
        public float InGroupOrder => inGroupOrder;

        public InteractionItemOrder(float inGroupOrder)
        {
            // A single-argument order always falls in group 0.
            groupOrder = 0f;
            this.inGroupOrder = inGroupOrder;
        }

        public InteractionItemOrder(float groupOrder, float inGroupOrder)
        {
            this.groupOrder = groupOrder;
            this.inGroupOrder = inGroupOrder;
        }

        public int CompareTo(InteractionItemOrder other)
        {
            // The in-group value decides only when the group values are exactly equal as floats.
            if (groupOrder != other.groupOrder)
            {
                return groupOrder.CompareTo(other.GroupOrder);
            }
            return inGroupOrder.CompareTo(other.InGroupOrder);
        }

        public override string ToString()
        {
            return groupOrder + "," + inGroupOrder;
        }

        public static InteractionItemOrder operator +(InteractionItemOrder parentOrder, InteractionItemOrder subOrder)
        {
            // The sub-order's group is scaled by 1/100. Parent (2, 5) plus sub (3, 1) gives (2.03,
            // 6), which stays between groups 2 and 3 as long as the sub-group lies in [0, 100).
            return new InteractionItemOrder(parentOrder.groupOrder + subOrder.groupOrder / 100f, parentOrder.inGroupOrder + subOrder.inGroupOrder);
        }
    }
}
