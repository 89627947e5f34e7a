using UnityEngine;

public class PartyJoinCheckMemberBar : MonoBehaviour
{
}
