/// <summary>指定されたクエストが受領済みかを調べるActionNode</summary>
namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// Its condition holds once the quest progress manager has an accept record for TargetQuestId.
    /// </summary>
    public class AcceptQuestConditionActionNode : ConditionBaseActionNode
    {
        public int TargetQuestId; // 受注してほしいクエストのID

        public AcceptQuestConditionActionNode() : 
            base(checkCondition)
        {
        }

        /// <summary>
        /// Static so it can be handed to the base constructor; it casts sender, so it must only
        /// receive this node type.
        /// </summary>
        private static bool checkCondition(IActionNode sender)
        {
            var acceptQuestConditionActionNodeSender = (AcceptQuestConditionActionNode)sender;
            
            // クエスト進捗チェッカにクエスト受領情報があるか
            return global::SceneManager.questProgressManager.FindQuestAcceptInfo(acceptQuestConditionActionNodeSender.TargetQuestId) != null;
        }
    }
}
