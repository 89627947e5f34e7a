/*
 * Plain value record of a character's conditions as a CharConditionPacket carries them: the rest
 * time of each timed condition, and the skills a seal restricts with their rest times.
 */
namespace FieldPlayerControllerInfo
{
    public struct ConditionInfo
    {
        public float stun_restTime;
        public float sleep_restTime;
        public float poison_restTime;
        public float frostbite_restTime;
        public float silence_restTime;
        public float sick_restTime;
        public float antiHeal_restTime;
        public float resistcond_restTime;
        public bool is_sealed_skill;
        public float longest_restrict_skill_rest_time;
        public CompactDictionary<int, float> restrictSkill;
    }
}
