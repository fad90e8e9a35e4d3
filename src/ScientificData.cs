/*
 * Turns a server-sent science value into a level and a battle skill. Reset loads the
 * IceBreakScienceConfig list on first use and then sets ServerScientific. That setter derives
 * ScientificLevel, and the level setter looks up the skill. Reset or GetAllConfigs must run before
 * ServerScientific is set directly, since GetScientificNumLevel reads configs without loading it.
 */
using System.Collections.Generic;
using Game.Config;
using NetProto;

public class ScientificData
{
    private int serverScientific;
    public int ServerScientific
    {
        get
        {
            return serverScientific;
        }
        set
        {
            serverScientific = value;
            ScientificLevel = GetScientificNumLevel(serverScientific);
        }
    }

    private int scientificLevel;
    public int ScientificLevel
    {
        get
        {
            return scientificLevel;
        }
        set
        {
            scientificLevel = value;
            // The level is used as a config ID. If no config matches, Skill keeps its previous
            // value.
            IceBreakScienceConfig scienceConfig =
                DataCenter.Instance.GetConfigData<IceBreakScienceConfig>(scientificLevel);
            if (scienceConfig != null)
            {
                Skill = scienceConfig.Skill;
            }
        }
    }


    private SkillConfig skill;
    public SkillConfig Skill
    {
        get
        {
            return skill;
        }
        set
        {
            skill = value;
        }
    }


    private List<IceBreakScienceConfig> configs;


    public void Reset(int serverNum)
    {
        if (configs == null)
        {
            configs = DataCenter.Instance.GetConfigList<IceBreakScienceConfig>().ConvertAll(c => c as IceBreakScienceConfig);
        }  
        ServerScientific = serverNum;
    }

    public SkillConfig GetActivityBattleBuffList()
    {
        return Skill;
    }

    /// <summary>
    /// Returns the highest config id whose scienceNum is at most num, or 0 if none qualifies.
    /// Example: scienceNum values 0, 100 and 300 with ids 1, 2 and 3, and num 150, give 2.
    /// </summary>
    public int GetScientificNumLevel(int num)
    {
        int level = 0;
        for (int i = 0; i < configs.Count; i++)
        {
            if (configs[i].scienceNum <= num)
            {
                level = configs[i].id <= level ? level : configs[i].id;
            }
        }
        return level;
    }

    public List<IceBreakScienceConfig> GetAllConfigs()
    {
        if (configs == null)
        {
            configs = DataCenter.Instance.GetConfigList<IceBreakScienceConfig>().ConvertAll(c => c as IceBreakScienceConfig);
        }
        return configs;
    }
}
