/*
 * Holds serializable Live2D settings: a named motion asset with a loop flag, and per-interaction
 * settings that turn a user-driven step value into callbacks. InteractData keeps the step clamped
 * to [0, Max] and sends every change through onInteractMotion. It raises onActiveMotion once each
 * time the step reaches Max with UseEndEvent set, and re-arms when the step drops below Max.
 * OnMotionFin reports Index and LastMotion, so the caller must set LastMotion before calling it.
 */
using UnityEngine;
using System;

namespace Summoner.Live2D
{
    [Serializable]
    public class Name2Motion
    {
        /// <summary>
        /// モーション名
        /// </summary>
        [SerializeField]
        public string Name;

        /// <summary>
        /// モーションファイル
        /// </summary>
        [SerializeField]
        public TextAsset Motion;

        /// <summary>
        /// ループするかどうか
        /// </summary>
        [SerializeField]
        public bool isLoop;
        public Name2Motion(string name, TextAsset motion, bool isloop = false)
        {
            Name = name;
            Motion = motion;
            isLoop = isloop;
        }

        /// <summary>
        /// Calls loadMotion on the asset bytes on every read instead of caching the result, so each
        /// access parses Motion again.
        /// </summary>
        public live2d.AMotion AMotion
        {
            get { return live2d.Live2DMotion.loadMotion(Motion.bytes); }
        }
    }

    [Serializable]
    public class InteractData
    {
        [SerializeField]
        private int _index;
        [SerializeField]
        private string _partName = "skirt";
        [SerializeField]
        private string _paramName = "PARAM_SKIRT_OFF";
        [SerializeField]
        private int _selectPart = 0;
        [SerializeField]
        private int _selectMotion = 0;
        [SerializeField]
        private float _max = 10.0f;
        [SerializeField]
        private float _revSpeed = 20.0f;
        [SerializeField]
        private bool _folder;
        [SerializeField]
        private bool _useEndEvent = false;

        public System.Action<string, float, float> onInteractMotion;
        public System.Action<int, int> onActiveMotion;
        public System.Action<int, int> onMotionFin;
        [SerializeField]
        private TouchDir _touchDir;
        /// <summary>
        /// 操作量
        /// </summary>
        private float _step = 0;

        /// <summary>
        /// モーション発動している
        /// </summary>
        private bool _actionLaunched = false;

        private int _lastMotion;

        public void OnMotionFin()
        {
            // Reports LastMotion, not SelectMotion, so the finished motion's id must be stored in
            // LastMotion first.
            if (onMotionFin != null) onMotionFin(this.Index, this.LastMotion);
        }

        public int Index { get { return _index; } set { _index = value; } }

        public int SelectPart { get { return _selectPart; } set { _selectPart = value; } }

        public float Step 
        {
            get
            {
                return _step;
            }
            set
            {
                // With Max 10, setting 12 stores 10 and setting -3 stores 0.
                float clampStep = Mathf.Clamp(value, 0, Max);

                // Setting the same clamped value again does nothing, so repeated drags at a limit
                // do not fire callbacks again.
                if (_step != clampStep)
                {
                    _step = clampStep;

                    // Passes the parameter name and the clamped step, with a constant weight of
                    // 1.0.
                    if (onInteractMotion != null)
                        onInteractMotion(ParamName, clampStep, 1.0f);


                    // Only a change that lands on Max reaches this branch, so holding at Max
                    // launches the motion once.
                    if (_step == Max)
                    {
                        if (_actionLaunched == false && UseEndEvent)
                        {
                            _actionLaunched = true;

                            // Sends SelectMotion, the configured motion id, with this
                            // interaction's Index.
                            if (onActiveMotion != null) onActiveMotion(Index, SelectMotion);
                        }
                    }
                    else
                    {
                        // Leaving Max re-arms the trigger: 10, then 9.5, then 10 again fires
                        // onActiveMotion twice.
                        if (_actionLaunched == true)
                            _actionLaunched = false;
                    }
                }
            }
        }

        public string PartName { get { return _partName;} set { _partName = value; } }

        public string ParamName { get { return _paramName; } set { _paramName = value; } }

        public float Max {get {return _max;} set { _max = value;}}

        public float RevSpeed { get { return _revSpeed; } set { _revSpeed = value; } }

        public int SelectMotion { get { return _selectMotion; } set { _selectMotion = value; } }

        public bool UseEndEvent { get { return _useEndEvent; } set { _useEndEvent = value; } }

        public TouchDir TouchDir { get { return _touchDir; } set { _touchDir = value; } }


        public int LastMotion { get { return _lastMotion; } set { _lastMotion = value; } }

        public bool Folder { get { return _folder; } set { _folder = value; } }
    }


}
