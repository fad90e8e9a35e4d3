/// <summary>
/// Static helpers for UI and config work: swapping a Spine skeleton's data and skill animation,
/// playing legacy Animation clips on a layer or backwards, parsing bracketed number lists and
/// nested JSON-style arrays, and hashing text with MD5. The methods share no state and each stands
/// alone, though the Spine helper reads the "skillAnim" player preference on every call.
/// </summary>
public class Util
{
    public Util()
    {
    }

    public static void ChangeSkillSpineAni(Spine.Unity.SkeletonAnimation skeletonAnimation, string loadPath, string animName)
    {
        if (skeletonAnimation.skeletonDataAsset != null && skeletonAnimation.skeletonDataAsset.atlasAssets != null)
        {
            // Releases the loaded data of the current asset before a new one is assigned, but only
            // when that asset has atlas assets.
            skeletonAnimation.skeletonDataAsset.Clear();
        }
        if (!string.IsNullOrEmpty(loadPath) || loadPath == "Spines")
        {
            Spine.Unity.SkeletonDataAsset skeletonDataAsset = (Spine.Unity.SkeletonDataAsset)(object)Summoner.AssetManager.LoadScriptableObjectSync(loadPath);
            skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
            // Initialize(true) rebuilds the skeleton and its state from the new asset; the
            // FindAnimation lookup below reads that state, so this must run first.
            skeletonAnimation.Initialize(true);
        }
        int skillAnimSetting = UnityEngine.PlayerPrefs.GetInt("skillAnim", 0);
        // A stored "skillAnim" of 1 clears the animation name so no skill animation plays;
        // otherwise a name missing from the skeleton leaves the current animation unchanged.
        if (skillAnimSetting == 1)
        {
            skeletonAnimation.AnimationName = null;
        }
        else if (skeletonAnimation.state.Data.skeletonData.FindAnimation(animName) != null)
        {
            skeletonAnimation.AnimationName = animName;
        }
    }

    public static void PlayAnimation(UnityEngine.Animation ani, string name, int layer)
    {
        if (ani == null)
        {
            UDebug.Log("ani is null");
            return;
        }
        UnityEngine.AnimationState animationState = ani[name];
        // Uses Unity's object-to-bool conversion, so a clip name not on this Animation only logs
        // and plays nothing.
        if (animationState)
        {
            animationState.layer = layer;
            ani.Play(name);
        }
        else
        {
            UDebug.Log("AnimationState is null");
        }
    }

    public static void PlayStartOrBackAnimation(UnityEngine.Animation ani, string name, bool isPlayReverse = false)
    {
        if (ani == null)
        {
            UDebug.Log("ani is null");
            return;
        }
        UnityEngine.AnimationState animationState = ani[name];
        if (animationState != null)
        {
            if (!isPlayReverse)
            {
                animationState.speed = 1f;
                ani.Play(animationState.name);
                return;
            }
            // Negative speed plays backwards; time is set to the clip length after Play so
            // playback starts from the end rather than the start.
            animationState.speed = -1f;
            ani.Play(animationState.name);
            animationState.time = animationState.length;
        }
    }

    public static System.Collections.Generic.List<int> GetIntList(string content)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        string text = content.TrimStart(new char[]
        {
            '['
        });
        text = text.TrimEnd(new char[]
        {
            ']'
        });
        // Example: "[3,5]" gives [3,5] and "[7]" gives [7]; int.Parse allows spaces around
        // numbers, but an empty string or "[]" throws FormatException.
        if (text.Contains(","))
        {
            string[] items = text.Split(new char[]
            {
                ','
            });
            for (int i = 0; i < items.Length; i++)
            {
                list.Add(int.Parse(items[i]));
            }
        }
        else
        {
            list.Add(int.Parse(text));
        }
        return list;
    }

    public static System.Collections.Generic.List<T> GetArraryList<T>(string content)
    {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
        string str = content.Trim().Replace("[[", "[");
        str = str.Replace("]]", "]");
        // Example: "[[1,2],[3,4]]" flattens to "[1,2],[3,4]", becomes "[1,2]*[3,4]" and splits
        // into two parts, each mapped to T by LitJson after its double quotes are stripped.
        if (str.Contains("],["))
        {
            string[] parts = str.Replace("],[", "]*[").Split(new char[]
            {
                '*'
            });
            for (int i = 0; i < parts.Length; i++)
            {
                list.Add(LitJson.JsonMapper.ToObject<T>(parts[i].Replace("\"", string.Empty)));
            }
        }
        else
        {
            list.Add(LitJson.JsonMapper.ToObject<T>(str.Replace("\"", string.Empty)));
        }
        return list;
    }

    public static System.Collections.Generic.List<T> GetArraryListUseQuotationMark<T>(string content)
    {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
        string str = content.Trim().Replace("[[", "[");
        str = str.Replace("]]", "]");
        // Same splitting as GetArraryList, but quotes are kept so string elements stay valid JSON.
        if (str.Contains("],["))
        {
            string[] parts = str.Replace("],[", "]*[").Split(new char[]
            {
                '*'
            });
            for (int i = 0; i < parts.Length; i++)
            {
                list.Add(LitJson.JsonMapper.ToObject<T>(parts[i]));
            }
        }
        else
        {
            list.Add(LitJson.JsonMapper.ToObject<T>(str));
        }
        return list;
    }

    public static string Md5(string str)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" writes each of the 16 hash bytes as two uppercase hex digits, giving a
            // 32-character string.
            stringBuilder.Append(hash[i].ToString("X2"));
        }
        return stringBuilder.ToString();
    }
}
