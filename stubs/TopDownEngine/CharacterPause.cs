// Replacement for TopDownEngine's CharacterPause: puts the character's condition in and out of Paused.
namespace MoreMountains.TopDownEngine
{
    public class CharacterPause : CharacterAbility
    {
        protected Character.CharacterConditions _conditionBeforePause;

        public virtual void PauseCharacter()
        {
            if (_character == null || _character.ConditionState == Character.CharacterConditions.Paused)
            {
                return;
            }
            _conditionBeforePause = _character.ConditionState;
            _character.ConditionState = Character.CharacterConditions.Paused;
        }

        public virtual void UnPauseCharacter()
        {
            if (_character == null || _character.ConditionState != Character.CharacterConditions.Paused)
            {
                return;
            }
            _character.ConditionState = _conditionBeforePause;
        }
    }
}
