/*
 * Pairs a skill id with a completion flag that starts false.
 */
namespace Creatures
{
    public class CheckApplySkillValueData
    {
        /// <summary>
        /// The only constructor always overwrites this -1 default.
        /// </summary>
        public int _skillId = -1;
        public bool _isCompleteApplyValue = false;

        public CheckApplySkillValueData(int skillId)
        {
            _skillId = skillId;
        }
    }
}
