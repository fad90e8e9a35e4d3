/*
 * Turns tab-separated text tables into config objects by reflection. The first line holds field
 * names and the second is skipped. Each later line becomes one object whose public fields are set
 * by header name through Convert.ChangeType, and parsing stops at the first line with no tab.
 * Deserilize fills a caller's dictionary keyed by each object's Key and returns the class found
 * from the file name; the other methods load the text and hand it to the parser.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using Game.Config;
using System.Linq;

public class TextConverter
{
    /// <summary>
    /// Holds the lines of the most recent parse; each parse call overwrites it.
    /// </summary>
    static string[] lineContents;

    /// <summary>
    /// 读一个配置
    /// </summary>
    public static List<T> GetDataList<T>(string fileName) where T : class, new()
    {
        List<T> temp = new List<T>();

        string content = Summoner.AssetManager.LoadConfigSync(fileName, ".txt");
        // Splitting on every newline form and dropping empty entries means blank lines never reach
        // the row loop.
        lineContents = content.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

        string[] firstContent = lineContents[0].Split('\t');
        for (int i = 2; i < lineContents.Length; i++)
        {
            T tData = new T();
            string[] lineContent = lineContents[i].Split('\t');

            if (lineContent.Length == 1)
                break;

            for (int j = 0; j < lineContent.Length; j++)
            {
                // Header names are used untrimmed here, so each must exactly match a public field
                // of T.
                FieldInfo finfo = tData.GetType().GetField(firstContent[j]);
                finfo.SetValue(tData, Convert.ChangeType(lineContent[j], finfo.FieldType));
            }

            temp.Add(tData);
        }
        return temp;
    }

    public static Type Deserilize(string fileName, string content, Dictionary<int, IConfig> dict)
    {
        // The lookup ignores case and throws when no Game.Config class has this name, so the type
        // is known even when the content is empty.
        Type type = Type.GetType("Game.Config." + fileName, true, true);
        if (!string.IsNullOrEmpty(content))
        {

            // Text with "\r\n" is split on '\r', which leaves a leading '\n' on each later line.
            // The Trim calls below strip it from the cells.
            if (content.Contains("\r"))
            {
                lineContents = content.Split('\r');
            }
            else
            {
                lineContents = content.Split('\n');
            }

            string[] firstContent = lineContents[0].Split('\t');
            for (int i = 2; i < lineContents.Length; i++)
            {
                IConfig tData = Activator.CreateInstance(type) as IConfig;

                string[] lineContent = lineContents[i].Split('\t');
                // A line without a tab, including an empty trailing line, ends the table.
                if (lineContent.Length == 1)
                    break;

                for (int j = 0; j < lineContent.Length; j++)
                {
                    try
                    {
                        FieldInfo finfo = tData.GetType().GetField(firstContent[j].Trim());
                        if (finfo == null)
                        {
                            // Columns with no matching field are skipped, so extra columns are
                            // allowed.
                            continue;
                        }
                        finfo.SetValue(tData, Convert.ChangeType(lineContent[j].Trim(), finfo.FieldType));
                    }
                    catch (Exception e)
                    {
                        // A cell that fails to convert is logged with its file, column and value,
                        // and the object keeps that field's default.
                        UDebug.LogError(e);
                        UDebug.LogError(fileName + ":" + firstContent.ElementAtOrDefault(j) + ":" + lineContent[j]);
                    }
                }
                try
                { 
                    // On a repeated Key, Add throws and the error is logged, so the row read first
                    // stays in the dictionary.
                    dict.Add(tData.Key, tData);
                }
                catch (Exception e)
                {
                    UDebug.LogError("Duplicate Key:" + e);
                    UDebug.LogError(fileName + ":" + tData.Key);
                }
            }
        }
        else
        {
            // Empty or missing text leaves dict empty, but the type is still returned.
            UDebug.LogError(fileName + " not exist!");
        }
        return type;
    }

    public static Dictionary<Type, Dictionary<int, IConfig>> GetConfigDictionaries(string[] filenames)
    {
        Dictionary<Type, Dictionary<int, IConfig>> dicttionary = new Dictionary<Type, Dictionary<int, IConfig>>();
        for (int i = 0; i < filenames.Length; i++)
        {
            string fileName = filenames[i];
            string content = Summoner.AssetManager.LoadConfigSync(fileName, ".txt");
            Dictionary<int, IConfig> data = new Dictionary<int, IConfig>();

            Type type = Deserilize(fileName, content, data);
            // Throws if two file names resolve to the same class.
            dicttionary.Add(type, data);
        }
        return dicttionary;
    }

    public static void GetConfigDictionariesOne(string fileName, out Dictionary<int, IConfig> config_dict, out Type type)
    {
        Dictionary<int, IConfig> data = new Dictionary<int, IConfig>();
        // The out dictionary is the same instance that Deserilize fills, so it holds the rows once
        // the call returns.
        config_dict = data;

        string content = Summoner.AssetManager.LoadConfigSync(fileName, ".txt");
        type = Deserilize(fileName, content, data);
    }
    public static void GetOneConfig(string type_name, string content, out Dictionary<int, IConfig> config_dict, out Type type)
    {
        Dictionary<int, IConfig> data = new Dictionary<int, IConfig>();
        config_dict = data;
        type = Deserilize(type_name, content, data);
    }
}
