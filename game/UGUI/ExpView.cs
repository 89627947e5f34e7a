using UnityEngine;

namespace UGUI
{
    /// <summary>The "EXP" that pops up over a defeated monster when the own player gains experience from it.</summary>
    public class ExpView : MonoBehaviour
    {
        static ExpView s_Instance;

        public static ExpView Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = DamageView.CreateLayerObject<ExpView>("ExpView");
                }
                return s_Instance;
            }
        }

        public void AddExpDisp(ExpResponsePacket packet, FieldPlayerController mob)
        {
            DamageView.Pop(transform, mob, "EXP", Color.yellow);
        }
    }
}
