/*
 * A condition node that holds once a non-empty set of target IDs has been passed in through
 * SendParameter. The check looks only at whether the set is null or empty, never at its contents,
 * and GetParameter returns the same set.
 */
using System.Collections.Generic;

namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>対象が複数指定されて，その中のどれかを捜させる<see cref="IActionNode"/></summary>
    public class AnyTargetConditionActionNode : ConditionBaseActionNode, IDeliverablesAction<HashSet<int>>
    {
        public AnyTargetConditionActionNode():
            base(checkCondition)
        {
        }

        /// <summary>
        /// Before SendParameter is called, TargetList is null and the condition is false.
        /// </summary>
        private static bool checkCondition(IActionNode sender)
        {
            AnyTargetConditionActionNode node = (AnyTargetConditionActionNode)sender;

            if (node.TargetList == null ||
                node.TargetList.Count == 0)
            {
                return false;
            }

            return true;
        }

        public HashSet<int> TargetList { get; private set; }

        public void SendParameter(HashSet<int> list)
        {
            // Stores the caller's set itself, so later changes to it change the condition's
            // result.
            this.TargetList = list;
        }

        public HashSet<int> GetParameter()
        {
            return TargetList;
        }
    }
}
