/*
 * An auto guide step that is fulfilled when its condition, handed in by the subclass, holds for
 * the node itself.
 */
using System;

namespace Avabel.AutoGuide.ActionNode
{
    public class ConditionBaseActionNode : IActionNode
    {
        readonly Func<IActionNode, bool> m_Condition;

        public ConditionBaseActionNode(Func<IActionNode, bool> condition)
        {
            m_Condition = condition;
        }

        public bool IsFulfilled
        {
            get { return m_Condition != null && m_Condition(this); }
        }
    }
}
