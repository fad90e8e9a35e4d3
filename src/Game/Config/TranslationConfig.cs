/*
 * Holds one translated text row and writes it into Unity UI Text components, either directly with
 * SetText or as a DOTween typing animation with DoText. Both entry points share a one-time setup.
 * Unless color2 holds the marker string compared against it, InitValues parses the three colour
 * columns and loads the font, and each call then applies size and font to the control. With the
 * marker, the control keeps its own font and size. Literal backslash-n sequences in the text
 * become real line breaks.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using Summoner;
#region 文献翻译替换表
//| id | string | 国际化资源索引 |
//| des | string | 描述 |
//| text | string | UI文字-中文 |
//| font | string | 字体文件 |
//| size | int | 字体大小 |
//| color1 | string | 渐变开始色 |
//| color2 | string | 渐变结束颜色 |
//| outlinesize | int | 描边宽度 |
//| outlinecolor | string | 描边颜色 |

#endregion
namespace Game.Config
{
    public class TranslationConfig : IConfig
    {
        public int id;
        public string des;
        public string text;
        public string font;
        public int size;
        public string color1;
        public string color2;
        public int outlinesize;
        public string outlinecolor;
        /// <summary>
        /// Set only by InitValues, so rows carrying the color2 marker never set it and take the
        /// control's font again on every call.
        /// </summary>
        bool init;

        public int Key
        {
            get
            {
                return id;
            }
        }

        private Font f_font;
        private Color c_color1 = Color.white;
        private Color c_color2 = Color.white;
        private Color c_outlinecolor = Color.white;
        //==============================
        //将字符串转换成Color
        byte StringToByte(string value)
        {
            byte val = 0;
            if (!byte.TryParse(value, out val))
            {
                Debug.LogError("Color Value is Error:" + id + ": " + value);
            }
            return val;
        }
        /// <summary>
        /// Accepts "r,g,b,a" with each part a byte, so "255,0,0,255" gives opaque red. Surrounding
        /// quotes are turned into spaces and trimmed away, and "null" gives white. A wrong part
        /// count logs an error and gives white, and a part that is not a byte logs and becomes 0.
        /// </summary>
        Color StringToColor(string value)
        {
            Color32 c = Color.white;
            //消除文本中的双引号
            value = value.Replace('\"', ' ');
            //前后trim
            value = value.Trim();
            if (value.CompareTo("null") == 0)
            {
                c = Color.white;
            }
            else
            {
                string[] list = value.Split(',');
                if (list.Length == 4)
                {
                    c = new Color32(StringToByte(list[0]), StringToByte(list[1]), StringToByte(list[2]), StringToByte(list[3]));
                }
                else
                {
                    Debug.LogError("Color is Error:" + id + ": " + value);
                }
            }
            return c;
        }
        private void InitValues()
        {
            c_color1 = StringToColor(color1);
            c_color2 = StringToColor(color2);
            c_outlinecolor = StringToColor(outlinecolor);

            // Loads through AssetManager once AssetObtainer reports its assets ready, and
            // otherwise from Resources under BaseAsset. A missing font leaves f_font null, which
            // makes SetText skip writing and DoText log an error.
            if (AssetObtainer.instance.CheckAssetInit)
                f_font = AssetManager.LoadFontSync(font);
            else
                f_font = Resources.Load<Font>("BaseAsset/" + font);

            init = true;
        }
        private void AddTranslationID(Text _text_control)
        {


        }
        /// <summary>
        /// Returns without change when the argument is not a Text. The text goes through
        /// string.Format only when parameters are given, so braces in unparameterised text are left
        /// as written.
        /// </summary>
        public void SetText(object _text_control, params object[] param)
        {
            Text _control = null;
            if (_text_control is Text)
            {
                _control = _text_control as Text;
            }
            else
            {
                return;
            }

            if (!init)
            {
                if (color2 != "未处理")
                    InitValues();
                else
                    f_font = _control.font;
            }

            if (_control != null && f_font != null)
            {
                string txt = text;
                if (param != null && param.Length > 0)
                {
                    txt = string.Format(text, param);
                }
                _control.text = txt;
                _control.text = _control.text.Replace("\\n", "\n");
                if (color2 != "未处理")
                {
                    _control.fontSize = size;
                    _control.font = f_font;
                }
                
            }
            AddTranslationID(_control);
        }
        /// <summary>
        /// Returns a tweener that types the text into the control over _time seconds, or null when
        /// the argument is not a Text or no font is available.
        /// </summary>
        public Tweener DoText(object _text_control, float _time, params object[] param)
        {
            Text _control = null;
            if (_text_control is Text)
            {
                _control = _text_control as Text;
            }
            else
            {
                return null;
            }
            if (!init)
            {
                if (color2 != "未处理")
                    InitValues();
                else
                    f_font = _control.font;
            }

            if (_control != null && f_font != null)
            {
                string txt = text;
                if (param != null && param.Length > 0)
                {
                    txt = string.Format(text, param);
                }
                if (color2 != "未处理")
                {
                    _control.fontSize = size;
                    _control.font = f_font;
                }
                AddTranslationID(_control);
                return _control.DOText(txt.Replace("\\n", "\n"), _time);
            }
            else
            {
                Debug.LogError("Text动画出错,Text组件或font字体为空");
            }
            return null;
        }

    }
}
