/*
 * Condition record that the chapter configs fill via LitJson or create with type 0; ConditionType
 * casts type to EnumLockAndShowType.
 */
namespace Game.Config
{
	public class UnlockOrShowCondition
	{
		public int type;
		public int key;
		public int value;
		public EnumLockAndShowType ConditionType()
		{
			return (EnumLockAndShowType)type;
		}
		
	}
}
