/*
 * Screening-condition row whose display description is resolved through TranslationConfig by
 * desTrans and cached; the des field is separate raw text.
 */
namespace Game.Config
	{
		    public class ConditionscreeningConfig:IConfig
			    {
				
				public int id;
				
				public int bigType;
				
				public int littleType;
				
				public int condition;
				
				public int number;
				
				public string des;
				
				public int desTrans;
				private string _des;
				public string Des {
					get {
						if(string.IsNullOrEmpty(_des)) {
							_des = DataCenter.Instance.GetConfigData<TranslationConfig>(desTrans).text;
						}
						return _des;
					}
				}
				
				public int Key { get { return id; } }
			}
	}
