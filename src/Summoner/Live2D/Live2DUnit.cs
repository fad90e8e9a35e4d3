/*
 * Drives a Live2D model as a Unity component. It loads the model, textures, physics, pose and hit
 * areas from the assigned assets, and plays named main motions and expressions through two
 * separate motion managers. It reports when a motion or expression finishes through per-name
 * callbacks and events, and turns touch or mouse drags into head, eye and body angles and into
 * interaction steps. Whichever of Start, Update or OnRenderObject first finds the model null calls
 * CreateModel. Update writes parameters each frame, and OnRenderObject updates and draws the
 * model. The name lookup dictionaries are filled from the serialized lists on first access and are
 * not rebuilt afterwards.
 */
using live2d;
using live2d.framework;
using System.Collections.Generic;
using System;
using UnityEngine;
using ElreVik;

namespace Summoner.Live2D
{
    /// <summary>
    /// ExecuteInEditMode makes Update and OnRenderObject run in the editor too, so the model is
    /// created and previewed outside play mode, but without motions or input.
    /// </summary>
    [ExecuteInEditMode]
    public class Live2DUnit : MonoBehaviour
    {
        /// <summary>
        /// NAME, ID and HIT_AREAS are the JSON keys CreateModel reads from the model file's hit
        /// area array.
        /// </summary>
        private const string NAME = "name";
        private const string ID = "id";
        private const string HIT_AREAS = "hit_areas";
        /// <summary>
        /// Raised from Update with the finished main motion's name, after the per-name callbacks
        /// and any loop restart have run.
        /// </summary>
        public event Action<string> onMotionFinished;
        /// <summary>
        /// Raised from Update with the finished expression's name, in the same order as the motion
        /// event.
        /// </summary>
        public event Action<string> onExpressionFinished;
        /// <summary>
        /// 所有参与使用的贴图文件
        /// </summary>
        public List<Texture2D> textureFiles = new List<Texture2D>();
        /// <summary>
        /// Live2D资源文件
        /// </summary>
        public TextAsset mocFile;
        /// <summary>
        /// Json配置文件
        /// </summary>
        public TextAsset modelFile;
        /// <summary>
        /// 贴图描述文件
        /// </summary>
        public TextAsset layoutFile;
        /// <summary>
        /// 物理参数文件
        /// </summary>
        public TextAsset physicsFile;
        /// <summary>
        /// 姿势数据文件
        /// </summary>
        public TextAsset poseFile;

        /// <summary>
        /// Called with a hit area's display name when a touch ends or the mouse is released over
        /// that area; while it is null, no notification is made.
        /// </summary>
        private Action<string> onClickPart;
        private Live2DModelUnity _live2DModel;
        /// <summary>
        /// Sized in CreateModel so that the longer canvas side spans 2 units. Its X scale converts
        /// canvas pixels to model units in GetSimpleRect and OnDrawGizmos.
        /// </summary>
        protected L2DModelMatrix _modelMatrix;
        private L2DPose _pose;
        private L2DPhysics _physics;
        private EyeBlinkMotion _eyeBlink = new EyeBlinkMotion();
        /// <summary>
        /// Smoothed look target. LookAtTarget sets it from the pointer's offset to the model anchor
        /// and resets it to zero on release. Its eased X and Y then drive the angle parameters.
        /// </summary>
        private L2DTargetPoint _dragMgr = new L2DTargetPoint();
        /// <summary>
        /// Name lookup caches, filled on first access through the matching properties, not through
        /// these fields directly.
        /// </summary>
        private Dictionary<string, AMotion> _name2mainMotion = new Dictionary<string, AMotion>();
        private Dictionary<string, AMotion> _name2Expression = new Dictionary<string, AMotion>();
        /// <summary>
        /// Hit area draw ID mapped to its display name, filled by CreateModel. Only the first entry
        /// for each ID is kept.
        /// </summary>
        private Dictionary<string, string> _hitArea2Name = new Dictionary<string, string>();
        /// <summary>
        /// Main motions and expressions use separate managers, so an expression can play on top of
        /// a running main motion and each reports finishing on its own.
        /// </summary>
        private L2DMotionManager _mainMotionMgr = new L2DMotionManager();
        private L2DMotionManager _expressionMgr = new L2DMotionManager();
        /// <summary>
        /// Canvas-to-clip projection built once in CreateModel. Every Update multiplies it by the
        /// current transform.
        /// </summary>
        private Matrix4x4 _live2DCanvasPos;
        private TextureAtlasLayout _layout;
        [SerializeField]
        private int _curMotionSelect;
        [SerializeField]
        private int _curExpressionSelect;
        [SerializeField]
        private Vector3 _offset = Vector3.zero;
        [SerializeField]
        private Camera _curCam;
        [SerializeField]
        public List<Name2Motion> mainMotionList = new List<Name2Motion>();
        [SerializeField]
        public List<Name2Motion> expressionList = new List<Name2Motion>();
        [SerializeField]
        public List<InteractData> interactList = new List<InteractData>();
        /// <summary>
        /// One TouchInfo per finger ID. The mouse path uses key 0, so the mouse and the first
        /// finger share an entry.
        /// </summary>
        private Dictionary<int, TouchInfo> _finger2touch = new Dictionary<int, TouchInfo>();
        private Vector2 _oldMovePos = Vector2.zero;
        /// <summary>
        /// One multicast delegate per motion name. Update invokes it when that motion finishes.
        /// </summary>
        private Dictionary<string, Action> _motion2finback = new Dictionary<string, Action>();
        private Dictionary<string, Action> _express2finback = new Dictionary<string, Action>();
        private Dictionary<string, InteractData> _name2Interact = new Dictionary<string, InteractData>();
        private long _startTimeMSec;
        private long _timeMSec;
        private double _timeSec;
        private double _time;
        private float _canvasWidth;
        private float _canvasHeight;
        private bool _ispressed;
        /// <summary>
        /// These flags make a finish fire only once per playback, because a manager keeps reporting
        /// finished on every later frame. PlayMainMotion and PlayExpression clear them.
        /// </summary>
        private bool _motionFinHandled;
        private bool _expressionFinHandled;
        public bool folderTextures;
        public bool folderMotions;
        public bool folderExpressions;
        /// <summary>
        /// 当前MainMotion索引
        /// </summary>
        public int curMotionSelect
        {
            get
            {
                return _curMotionSelect;
            }
            set
            {
                // The motion plays only when the index changes, so assigning the current index
                // does not restart it. An index outside mainMotionList throws from the list
                // indexer.
                if (_curMotionSelect != value)
                {
                    _curMotionSelect = value;
                    PlayMainMotion(mainMotionList[value].Name);
                }
            }
        }
        /// <summary>
        /// 当前Expression索引
        /// </summary>
        public int curExpressionSelect
        {
            get
            {
                return _curExpressionSelect;
            }
            set
            {
                // Same rule as curMotionSelect: only a changed index plays, and the index must be
                // inside expressionList.
                if (_curExpressionSelect != value)
                {
                    _curExpressionSelect = value;
                    PlayExpression(expressionList[value].Name);
                }
            }
        }
        //是否自动眨眼
        [HideInInspector]
        public bool AlwaysEyeBlink = true;
        private string _finger0AreaName = string.Empty;
        private string _finger1AreaName = string.Empty;
        private List<string> _motionNames = new List<string>();
        private List<string> _expressionNames = new List<string>();
        /// <summary>
        /// 参与动画播放的所有MainMotion名字
        /// </summary>
        public List<string> MotionNames
        {
            get
            {
                // The list is built once, on the first read with a non-empty source. Entries added
                // to mainMotionList later are not picked up, and duplicate names appear more than
                // once.
                if (_motionNames.Count == 0 && mainMotionList.Count > 0)
                {
                    for (int i = 0; i < mainMotionList.Count; i++)
                    {
                        _motionNames.Add(mainMotionList[i].Name);
                    }
                }
                return _motionNames;
            }
        }
        /// <summary>
        /// 参与动画播放的所有Expression名字
        /// </summary>
        public List<string> ExpressionNames
        {
            get
            {
                // Cached the same way as MotionNames: filled once and not refreshed afterwards.
                if (_expressionNames.Count == 0 && expressionList.Count > 0)
                {
                    for (int i = 0; i < expressionList.Count; i++)
                    {
                        _expressionNames.Add(expressionList[i].Name);
                    }
                }
                return _expressionNames;
            }
        }
        /// <summary>
        /// 区域名字映射
        /// </summary>
        public Dictionary<string, string> HitArea2Name
        {
            get
            {
                return _hitArea2Name;
            }
        }
        /// <summary>
        /// 名字 - MainMotion
        /// </summary>
        public Dictionary<string, AMotion> Name2MainMotion
        {
            get
            {
                // When names repeat, the later list entry overwrites the earlier one. The cast
                // requires each AMotion to be a Live2DMotion; any other type throws
                // InvalidCastException.
                if (_name2mainMotion.Count == 0 && mainMotionList.Count > 0)
                {
                    for (int i = 0; i < mainMotionList.Count; i++)
                    {
                        _name2mainMotion[mainMotionList[i].Name] = mainMotionList[i].AMotion;
                        ((Live2DMotion)_name2mainMotion[mainMotionList[i].Name]).setLoop(mainMotionList[i].isLoop);
                    }
                }
                return _name2mainMotion;
            }
        }
        /// <summary>
        /// 名字 - 表情
        /// </summary>
        public Dictionary<string, AMotion> Name2Expression
        {
            get
            {
                // Same lazy fill as Name2MainMotion. The loop flag from each list entry is pushed
                // onto the motion object here.
                if (_name2Expression.Count == 0 && expressionList.Count > 0)
                {
                    for (int i = 0; i < expressionList.Count; i++)
                    {
                        _name2Expression[expressionList[i].Name] = expressionList[i].AMotion;
                        ((Live2DMotion)_name2Expression[expressionList[i].Name]).setLoop(expressionList[i].isLoop);
                    }
                }
                return _name2Expression;
            }
        }
        /// <summary>
        /// 名字 - 互动
        /// </summary>
        public Dictionary<string, InteractData> Name2Interact
        {
            get
            {
                // Keyed by PartName, which GetHitAreaName returns as a hit area's display name.
                // When part names repeat, the later entry wins.
                if (_name2Interact.Count == 0 && interactList.Count > 0)
                {
                    for (int i = 0; i < interactList.Count; i++)
                    {
                        _name2Interact[interactList[i].PartName] = interactList[i];
                    }
                }
                return _name2Interact;
            }
        }
        /// <summary>
        /// 自动生成模型
        /// </summary>
        public void CreateModel()
        {
            // mocFile must be assigned, since its bytes are read directly. Creating the model
            // first is needed because every later step configures it.
            _live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
            // With an atlas layout, only textureFiles[0] is bound (slot 0), and each layout frame
            // i is mapped onto that single texture.
            if (layoutFile != null)
            {
                _live2DModel.setTexture(0, textureFiles[0]);
                _layout = TextureAtlasLayout.loadJson(layoutFile.bytes);
                List<TextureLayout> frames = _layout.getFrames();
                int cnt = frames.Count;
                for (int i = 0; i < cnt; i++)
                {
                    TextureLayout layout = frames[i];
                    setTextureMap(i, 0, _layout.width, _layout.height, layout.srcWidth, layout.srcHeight, layout.x, layout.y, layout.trimX, layout.trimY);
                }
            }
            else
            {
                // Without a layout, each texture goes into the slot matching its list index.
                for (var i = 0; i < textureFiles.Count; i++)
                {
                    _live2DModel.setTexture(i, textureFiles[i]);
                }
            }
            _canvasWidth = _live2DModel.getCanvasWidth();
            _canvasHeight = _live2DModel.getCanvasHeight();
            // Both horizontal and vertical extents use the canvas width, and the top is 0 while
            // the bottom is the width, so canvas Y runs downward. For a 1000×1500 canvas, X
            // 0..1000 and Y 1000..0 map onto clip space -1..1.
            _live2DCanvasPos = Matrix4x4.Ortho(0f, _canvasWidth, _canvasWidth, 0f, -50f, 50f);
            // Combining with localToWorldMatrix makes the model follow the GameObject. Update
            // refreshes this every frame.
            _live2DModel.setMatrix(transform.localToWorldMatrix * _live2DCanvasPos);
            _modelMatrix = new L2DModelMatrix(_canvasWidth, _canvasHeight);
            // For a 1500×1000 canvas, the width becomes 2 units; for 1000×1500, the height becomes
            // 2 units.
            if (_canvasWidth > _canvasHeight)
            {
                _modelMatrix.setWidth(2f);
            }
            else
            {
                _modelMatrix.setHeight(2f);
            }

            _modelMatrix.setCenterPosition(0f, 0f);
            if (physicsFile != null)
            {
                _physics = L2DPhysics.load(physicsFile.bytes);
            }

            if (poseFile != null)
            {
                _pose = L2DPose.load(poseFile.bytes);
            }
            if (modelFile != null)
            {
                Value value2 = Json.parseFromBytes(modelFile.text.ToCharArray());
                // Each entry of the hit_areas array gives an id (a draw ID used by GetSimpleRect)
                // and a display name. Hit testing only considers areas registered here.
                for (int i = 0; i < value2.get(HIT_AREAS).getVector(null).Count; i++)
                {
                    string text = value2.get(HIT_AREAS).get(i).get(ID).toString();
                    string value = value2.get(HIT_AREAS).get(i).get(NAME).toString();
                    if (!_hitArea2Name.ContainsKey(text))
                    {
                        _hitArea2Name[text] = value;
                    }
                }
            }
        }
        //设置贴图映射区域
        private void setTextureMap(int srcIndex, int dstIndex, int atlasW, int atlasH, int srcW, int srcH, int x, int y, int trimX, int trimY)
        {
            // Converts atlas pixel values to fractions of the atlas. For example, atlas 2048×2048,
            // source 512×256, x=100, y=200, trim 10 and 20 gives width 0.25, height 0.125,
            // x1=90/2048≈0.044 and y1=180/2048≈0.088.
            float width = srcW / (float)atlasW;
            float height = srcH / (float)atlasH;
            float x1 = (x - trimX) / (float)atlasW;
            float y1 = (y - trimY) / (float)atlasH;
            _live2DModel.setTextureMap(srcIndex, dstIndex, width, height, x1, y1, false);
        }
        /// <summary>
        /// 注册motion回调
        /// </summary>
        /// <param name="motionName"></param>
        /// <param name="callback"></param>
        public void RegisterMotionFinished(string motionName, Action callback)
        {
            // Registration is silently ignored for names that are not main motions. Checking
            // through Name2MainMotion also builds that cache if it is still empty.
            if (Name2MainMotion.ContainsKey(motionName))
            {
                if (_motion2finback.ContainsKey(motionName))
                {
                    // Delegate.Combine appends, so registering the same callback twice makes it
                    // run twice on each finish.
                    _motion2finback[motionName] = (Action)Delegate.Combine(_motion2finback[motionName], callback);
                }
                else
                {
                    _motion2finback[motionName] = callback;
                }
            }
        }
        /// <summary>
        /// 注册表情回调
        /// </summary>
        /// <param name="motionName"></param>
        /// <param name="callback"></param>
        public void RegisterExpressionFinished(string motionName, Action callback)
        {
            if (Name2Expression.ContainsKey(motionName))
            {
                if (_express2finback.ContainsKey(motionName))
                {
                    _express2finback[motionName] = (Action)Delegate.Combine(_express2finback[motionName], callback);
                }
                else
                {
                    _express2finback[motionName] = callback;
                }
            }
        }
        /// <summary>
        /// 反注册motion回调
        /// </summary>
        /// <param name="motionName"></param>
        /// <param name="callback"></param>
        public void UnregisterMotionFinished(string motionName, Action callback)
        {
            // Delegate.Remove drops the last matching instance. When nothing is left, the key is
            // removed, so Update's ContainsKey check skips the name instead of calling null.
            if (_motion2finback.ContainsKey(motionName))
            {
                _motion2finback[motionName] = (Action)Delegate.Remove(_motion2finback[motionName], callback);
                if (_motion2finback[motionName] == null)
                {
                    _motion2finback.Remove(motionName);
                }
            }
        }
        /// <summary>
        /// 反注册expression回调
        /// </summary>
        /// <param name="motionName"></param>
        /// <param name="callback"></param>
        public void UnregisterExpressionFinished(string motionName, Action callback)
        {
            // Same removal rules as UnregisterMotionFinished, applied to expression callbacks.
            if (_express2finback.ContainsKey(motionName))
            {
                _express2finback[motionName] = (Action)Delegate.Remove(_express2finback[motionName], callback);
                if (_express2finback[motionName] == null)
                {
                    _express2finback.Remove(motionName);
                }
            }
        }

        private void Start()
        {
            // mainMotionList must not be empty here, because indexing it with curMotionSelect
            // otherwise throws.
            CreateModel();
            PlayMainMotion(mainMotionList[curMotionSelect].Name);
            for (int i = 0; i < interactList.Count; i++)
            {
                // Assignment replaces any delegates already set, so each InteractData reports back
                // only to this unit.
                interactList[i].onInteractMotion = OnInterActiveMotion;
                interactList[i].onActiveMotion = OnActiveMotion;
                interactList[i].onMotionFin = OnMotionFin;
            }
        }

        private void Update()
        {
            // In edit mode Start does not run, so the model is first created here or in
            // OnRenderObject.
            if (_live2DModel == null)
            {
                CreateModel();
            }

            _live2DModel.setMatrix(transform.localToWorldMatrix * _live2DCanvasPos);
            // Outside play mode, only the matrix and the model are updated, giving a static
            // preview. Blink, physics, pose, motions and input are all skipped.
            if (!Application.isPlaying)
            {
                _live2DModel.update();
                return;
            }
            if (AlwaysEyeBlink)
            {
                _eyeBlink.setParam(_live2DModel);
            }
            if (_physics != null)
            {
                _physics.updateParam(_live2DModel);
            }
            if (_pose != null)
            {
                _pose.updateParam(_live2DModel);
            }
            // motion finish callback
            if (mainMotionList.Count > 0)
            {
                _mainMotionMgr.updateParam(_live2DModel);
                // The handled flag is set before the callbacks run. This keeps them from firing
                // again on later frames while the manager stays finished.
                if (_mainMotionMgr.isFinished() && !_motionFinHandled)
                {
                    _motionFinHandled = true;
                    if (_motion2finback.ContainsKey(mainMotionList[curMotionSelect].Name))
                    {
                        // If a callback starts another motion, curMotionSelect changes. The loop
                        // check and the event below then use the new motion's entry, and
                        // PlayMainMotion has already cleared the handled flag.
                        _motion2finback[mainMotionList[curMotionSelect].Name]();
                    }
                    if (mainMotionList[curMotionSelect].isLoop)
                    {
                        // Restarting also clears _motionFinHandled, so the next completion of the
                        // looped motion fires again.
                        PlayMainMotion(mainMotionList[curMotionSelect].Name);
                    }
                    if (this.onMotionFinished != null)
                    {
                        this.onMotionFinished(mainMotionList[curMotionSelect].Name);
                    }
                }
            }
            // expression finish callback
            if (expressionList.Count > 0)
            {
                _expressionMgr.updateParam(_live2DModel);
                // Works like the main motion finish handling, but for expressions, using
                // curExpressionSelect.
                if (_expressionMgr.isFinished() && !_expressionFinHandled)
                {
                    _expressionFinHandled = true;
                    if (_express2finback.ContainsKey(expressionList[curExpressionSelect].Name))
                    {
                        _express2finback[expressionList[curExpressionSelect].Name]();
                    }
                    if (expressionList[curExpressionSelect].isLoop)
                    {
                        PlayExpression(expressionList[curExpressionSelect].Name);
                    }
                    if (this.onExpressionFinished != null)
                    {
                        this.onExpressionFinished(expressionList[curExpressionSelect].Name);
                    }
                }
            }
            // Pointer handling and the angle, breath and sway parameters run only in play mode,
            // after the motion managers.
            LookAtTarget();
        }
        //处理视角变化
        private void LookAtTarget()
        {
            // On devices that report touch support, only Input.touches is read and the mouse
            // branches are not reached.
            if (Input.touchSupported)
            {
                Touch[] touches = Input.touches;
                for (int i = 0; i < touches.Length; i++)
                {
                    Touch touch = touches[i];
                    TouchPhase phase = touch.phase;
                    switch (phase)
                    {
                        case TouchPhase.Began:
                            if (!this._finger2touch.ContainsKey(touch.fingerId))
                            {
                                this._finger2touch[touch.fingerId] = new TouchInfo(touch.fingerId);
                            }
                            // A press records its start position once. oldMovePos is not updated
                            // while moving, so drag distances below are measured from where the
                            // press began.
                            if (!this._finger2touch[touch.fingerId].isPressed)
                            {
                                this._finger2touch[touch.fingerId].isPressed = true;
                                this._finger2touch[touch.fingerId].oldMovePos = touch.position;
                            }
                            continue;
                        case TouchPhase.Moved:
                            // Returning here skips the decay loop and the parameter writes for the
                            // rest of this frame.
                            if (CurCam == null)
                            {
                                return;
                            }
                            // The look target is the pointer's viewport position minus the
                            // viewport position of Offset placed relative to the camera.
                            Vector2 clickedInViewportCoordinate = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
                            Vector2 dragObjPointInViewportCoordinate = this.CurCam.WorldToViewportPoint(this.Offset + this.CurCam.transform.position);
                            this._dragMgr.Set(clickedInViewportCoordinate.x - dragObjPointInViewportCoordinate.x, clickedInViewportCoordinate.y - dragObjPointInViewportCoordinate.y);
                            Vector3 clickedInWorldCoordinate = this.CurCam.ScreenToWorldPoint(touch.position + dragObjPointInViewportCoordinate);
                            // The part under the finger is captured on the first Moved frame and
                            // kept until the decay loop clears it after release.
                            if (string.IsNullOrEmpty(this._finger2touch[touch.fingerId].partName))
                            {
                                this._finger2touch[touch.fingerId].partName = this.GetHitAreaName(clickedInWorldCoordinate.x, clickedInWorldCoordinate.y);
                            }
                            float distance = 0f;
                            // Only drag along the part's configured direction counts. For example,
                            // with TouchDir.Up, a press at y=300 and the finger now at y=420,
                            // distance is 120. On a 1000-pixel-high screen that is 120/20 = 6
                            // steps, clamped to Max.
                            if (!string.IsNullOrEmpty(this._finger2touch[touch.fingerId].partName) && this.Name2Interact.ContainsKey(this._finger2touch[touch.fingerId].partName))
                            {
                                TouchDir touchDir = this.Name2Interact[this._finger2touch[touch.fingerId].partName].TouchDir;
                                switch (touchDir)
                                {
                                    case TouchDir.Up:
                                        distance = touch.position.y - this._finger2touch[touch.fingerId].oldMovePos.y;
                                        break;
                                    case TouchDir.Down:
                                        distance = this._finger2touch[touch.fingerId].oldMovePos.y - touch.position.y;
                                        break;
                                    case TouchDir.Left:
                                        distance = this._finger2touch[touch.fingerId].oldMovePos.x - touch.position.x;
                                        break;
                                    case TouchDir.Right:
                                        distance = touch.position.x - this._finger2touch[touch.fingerId].oldMovePos.x;
                                        break;
                                }
                                // Dragging against the configured direction gives a negative
                                // distance, which leaves Step unchanged.
                                if (distance >= 0f)
                                {
                                    this.Name2Interact[this._finger2touch[touch.fingerId].partName].Step = Mathf.Clamp(distance / (Screen.height / 50f), 0f, this.Name2Interact[this._finger2touch[touch.fingerId].partName].Max);
                                }
                            }
                            continue;
                        // Ended and Canceled drop out of the switch into the release handling
                        // below. Other phases, such as Stationary, skip it.
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            break;
                        default:
                            continue;
                    }
                    // A tap report converts the screen position to world coordinates before the
                    // hit test, like the mouse path.
                    if (_hitArea2Name.Count > 0 && CurCam != null)
                    {
                        Vector3 tapInWorldCoordinate = CurCam.ScreenToWorldPoint(touch.position);
                        string pname = GetHitAreaName(tapInWorldCoordinate.x, tapInWorldCoordinate.y);
                        if (!string.IsNullOrEmpty(pname) && onClickPart != null)
                        {
                            onClickPart(pname);
                        }
                    }
                    // Zeroing the target lets the head and eyes ease back to centre through
                    // _dragMgr.update.
                    this._dragMgr.Set(0f, 0f);
                    this._finger2touch[touch.fingerId].oldMovePos = Vector2.zero;
                    if (this._finger2touch[touch.fingerId].isPressed)
                    {
                        this._finger2touch[touch.fingerId].isPressed = false;
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // This branch runs on every frame the left button is held, not only on the first.
                if (CurCam == null)
                {
                    return;
                }
                if (!_finger2touch.ContainsKey(0))
                {
                   _finger2touch.Add(0, new TouchInfo(0));
                }

                if (!_finger2touch[0].isPressed)
                {
                    _finger2touch[0].isPressed = true;
                    // Records the press origin once per hold, like the touch Began case.
                    _finger2touch[0].oldMovePos = Input.mousePosition;
                }
                Vector2 clickedInViewportCoordinate1 = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
                Vector2 dragObjPointInViewportCoordinate1 = CurCam.WorldToViewportPoint(Offset);
                // (int) truncates toward zero, so each term keeps only the fractional part of the
                // anchor's viewport coordinate. For example, 1.3 gives 0.3 and -0.4 stays -0.4.
                _dragMgr.Set(clickedInViewportCoordinate1.x - (dragObjPointInViewportCoordinate1.x - ((int)dragObjPointInViewportCoordinate1.x)), clickedInViewportCoordinate1.y - (dragObjPointInViewportCoordinate1.y - ((int)dragObjPointInViewportCoordinate1.y)));
                Vector3 clickedInWorldCoordinate1 = CurCam.ScreenToWorldPoint(Input.mousePosition + new Vector3 (dragObjPointInViewportCoordinate1.x - ((int)dragObjPointInViewportCoordinate1.x), dragObjPointInViewportCoordinate1.y - ((int)dragObjPointInViewportCoordinate1.y), 0f));
                if (string.IsNullOrEmpty(_finger2touch[0].partName))
                {
                    // The part is captured on the first held frame over a hit area and logged
                    // once.
                    _finger2touch[0].partName = GetHitAreaName(clickedInWorldCoordinate1.x, clickedInWorldCoordinate1.y);
                    if (!string.IsNullOrEmpty(_finger2touch[0].partName))
                    {
                        UDebug.Log(_finger2touch[0].partName);
                    }
                }
                float distance1 = 0f;
                // Same direction rules and step scaling as the touch path, using the mouse
                // position.
                if (!string.IsNullOrEmpty(_finger2touch[0].partName) && Name2Interact.ContainsKey(_finger2touch[0].partName))
                {
                    TouchDir touchDir1 = Name2Interact[_finger2touch[0].partName].TouchDir;
                    switch (touchDir1)
                    {
                        case TouchDir.Up:
                            distance1 = Input.mousePosition.y - _finger2touch[0].oldMovePos.y;
                            break;
                        case TouchDir.Down:
                            distance1 = _finger2touch[0].oldMovePos.y - Input.mousePosition.y;
                            break;
                        case TouchDir.Left:
                            distance1 = _finger2touch[0].oldMovePos.x - Input.mousePosition.x;
                            break;
                        case TouchDir.Right:
                            distance1 = Input.mousePosition.x - _finger2touch[0].oldMovePos.x;
                            break;
                    }
                    if (distance1 >= 0f)
                    {
                        Name2Interact[_finger2touch[0].partName].Step = Mathf.Clamp(distance1 / (Screen.height / 50f), 0f, Name2Interact[_finger2touch[0].partName].Max);
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release, a click over a hit area reports its display name through
                // onClickPart.
                if (_hitArea2Name.Count > 0)
                {
                    if (CurCam == null)
                    {
                        return;
                    }

                    Vector3 clickedInWorldCoordinate2 = CurCam.ScreenToWorldPoint(Input.mousePosition);
                    string pname = GetHitAreaName(clickedInWorldCoordinate2.x, clickedInWorldCoordinate2.y);
                    if (!string.IsNullOrEmpty(pname) && onClickPart != null)
                    {
                        onClickPart(pname);
                    }
                }
                // Resets the look target and the press state of entry 0, the same way a finished
                // touch does.
                _dragMgr.Set(0f, 0f);
                _finger2touch[0].oldMovePos = Vector2.zero;
                if (_finger2touch[0].isPressed)
                {
                    _finger2touch[0].isPressed = false;
                }
            }
            // Step decays only after release. It drops by RevSpeed per second until it reaches 0
            // or below, is then set to exactly 0, and the part is cleared so the next press can
            // capture a new one. For example, Step 6 with RevSpeed 2 takes 3 seconds.
            foreach (KeyValuePair<int, TouchInfo> keyValue in _finger2touch)
            {
                if (!string.IsNullOrEmpty(keyValue.Value.partName) && !keyValue.Value.isPressed)
                {
                    if (Name2Interact.ContainsKey(keyValue.Value.partName))
                    {
                        if (Name2Interact[keyValue.Value.partName].Step > 0f)
                        {
                            Name2Interact[keyValue.Value.partName].Step -= Time.deltaTime * Name2Interact[keyValue.Value.partName].RevSpeed;
                        }
                        else
                        {
                            Name2Interact[keyValue.Value.partName].Step = 0f;
                            keyValue.Value.partName = string.Empty;
                        }
                    }
                    else
                    {
                        // A captured part with no interaction entry is cleared at once.
                        keyValue.Value.partName = string.Empty;
                    }
                }
            }
            _timeMSec = UtSystem.getUserTimeMSec() - _startTimeMSec;
            _timeSec = _timeMSec / 1000.0;
            // _time is seconds multiplied by 2π, so sin(_time/15.5345) repeats every 15.5345 s and
            // the breath wave every 3.2345 s.
            _time = _timeSec * 2.0 * 3.14159265358979;
            _dragMgr.update();
            // Drag values are scaled by 30 for the head angles and added on top of what the
            // motions wrote, at the given weights.
            _live2DModel.addToParamFloat("PARAM_ANGLE_X", _dragMgr.getX() * 30f, 1f);
            _live2DModel.addToParamFloat("PARAM_ANGLE_Y", _dragMgr.getY() * 30f, 1f);
            // The Z tilt uses the product of X and Y, so it is zero whenever either axis is
            // centred.
            _live2DModel.addToParamFloat("PARAM_ANGLE_Z", _dragMgr.getX() * _dragMgr.getY() * -30f, 1f);
            _live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", _dragMgr.getX(), 10f);
            _live2DModel.addToParamFloat("PARAM_EYE_BALL_X", _dragMgr.getX(), 1f);
            _live2DModel.addToParamFloat("PARAM_EYE_BALL_Y", _dragMgr.getY(), 1f);
            // A slow body sway of ±4 is added to PARAM_BODY_ANGLE_X on top of the drag
            // contribution two lines above.
            _live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", (float)(4.0 * Math.Sin(_time / 15.5345)), 0.5f);
            // setParamFloat overwrites breath with a value between 0 and 1 instead of adding to
            // it.
            _live2DModel.setParamFloat("PARAM_BREATH", (float)(0.5 + 0.5 * Math.Sin(_time / 3.2345)), 1f);
        }
        /// <summary>
        /// 重置视角拖拽位置
        /// </summary>
        public void ResetVector()
        {
            _dragMgr.Set(0f, 0f);
        }
        //播放MotionList中的某个Motion
        public int PlayMainMotion(string name)
        {
            // An unknown name returns 0 and leaves the current selection and manager unchanged.
            if (Name2MainMotion.ContainsKey(name))
            {
                // The scan keeps the last index with this name, which matches the dictionary,
                // where the last duplicate wins.
                for (int i = 0; i < mainMotionList.Count; i++)
                {
                    if (mainMotionList[i].Name == name)
                    {
                        _curMotionSelect = i;
                    }
                }
                _motionFinHandled = false;
                // Clearing the handled flag first lets Update report this playback's finish. The
                // manager's return value is passed straight through.
                return _mainMotionMgr.startMotion(Name2MainMotion[name], false);
            }
            return 0;
        }
        //播放ExpressList中的某个Express
        public int PlayExpression(string name)
        {
            // Same rules as PlayMainMotion, for expressions.
            if (Name2Expression.ContainsKey(name))
            {
                for (int i = 0; i < expressionList.Count; i++)
                {
                    if (expressionList[i].Name == name)
                    {
                        _curExpressionSelect = i;
                    }
                }
                _expressionFinHandled = false;
                return _expressionMgr.startMotion(Name2Expression[name], false);
            }
            return 0;
        }
        /// <summary>
        /// 手动眨眼
        /// </summary>
        public void EyeBlink()
        {
            // Applies blink parameters once. In play mode, Update already does this every frame
            // while AlwaysEyeBlink is true.
            _eyeBlink.setParam(_live2DModel);
        }
        //主动作是否播放完毕
        public bool MainMotionIsFinished()
        {
            return _mainMotionMgr.isFinished();
        }
        //Expression是否播放完毕
        public bool ExpressionIsFinished()
        {
            return _expressionMgr.isFinished();
        }
        /// <summary>
        /// 获取贴图矩形范围
        /// </summary>
        /// <param name="drawID"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        public bool GetSimpleRect(string drawID, out float left, out float right, out float top, out float bottom)
        {
            // A draw ID the model does not know gives a zero rectangle and false.
            int drawIndex = _live2DModel.getDrawDataIndex(drawID);
            if (drawIndex < 0)
            {
                left = 0f;
                right = 0f;
                top = 0f;
                bottom = 0f;
                return false;
            }
            float[] transformedPoints = _live2DModel.getTransformedPoints(drawIndex);
            float canvasWidth = _live2DModel.getCanvasWidth();
            float canvasHeight = _live2DModel.getCanvasHeight();
            // The min and max start at the canvas bounds, which assumes the transformed points
            // fall inside the canvas. The loop reads the points as X,Y pairs.
            float minX = _live2DModel.getCanvasWidth();
            float maxX = 0f;
            float minY = _live2DModel.getCanvasHeight();
            float maxY = 0f;
            for (int i = 0; i < transformedPoints.Length; i += 2)
            {
                float x = transformedPoints[i];
                float y = transformedPoints[i + 1];
                if (x < minX)
                {
                    minX = x;
                }
                if (x > maxX)
                {
                    maxX = x;
                }
                if (y < minY)
                {
                    minY = y;
                }
                if (y > maxY)
                {
                    maxY = y;
                }
            }
            // Canvas pixels are re-centred on the canvas middle and scaled by the model matrix; Y
            // is flipped so larger pixel Y gives a smaller result. The canvasWidth/canvasHeight factor makes the
            // Y origin canvasWidth/2, matching the square Ortho projection built from the width in
            // CreateModel.
            left = (-canvasWidth * 0.5f + minX) * _modelMatrix.getScaleX() * 1f;
            right = (-canvasWidth * 0.5f + maxX) * _modelMatrix.getScaleX() * 1f;
            top = ((canvasHeight * 0.5f) * (canvasWidth / canvasHeight) - minY) * _modelMatrix.getScaleX() * 1f;
            bottom = ((canvasHeight * 0.5f) * (canvasWidth / canvasHeight) - maxY) * _modelMatrix.getScaleX() * 1f;
            return true;
        }

        /// <summary>
        /// Hit test of a world point against one draw ID's bounding rectangle. The point is first
        /// made relative to Offset and divided by the transform scale. Y is also divided by a fixed
        /// 0.62. Because Y is flipped, the test requires top ≥ localY ≥ bottom.
        /// </summary>
        private bool CheckHitSimple(string drawID, float posX, float posY)
        {
            float left;
            float right;
            float top;
            float bottom;
            if (!GetSimpleRect(drawID, out left, out right, out top, out bottom))
            {
                return false;
            }
            float localX = (posX - Offset.x) / transform.localScale.x / transform.localScale.x;
            float localY = (posY - Offset.y) / transform.localScale.y / 0.62f;
            return left <= localX && localX <= right && top >= localY && localY >= bottom;
        }

        /// <summary>
        /// The first match in dictionary enumeration order wins, so with overlapping areas the
        /// result depends on that order. With no hit, the result is an empty string.
        /// </summary>
        private string GetHitAreaName(float posX, float posY)
        {
            string empty = string.Empty;
            foreach (KeyValuePair<string, string> keyValue in _hitArea2Name)
            {
                if (CheckHitSimple(keyValue.Key, posX, posY))
                {
                    empty = keyValue.Value;
                    break;
                }
            }
            return empty;
        }

        /// <summary>
        /// Draws each hit area's rectangle through HitAreaUtil. The extra matrices are identity, so
        /// the product equals the transform's localToWorldMatrix.
        /// </summary>
        private void DrawHitArea()
        {
            if (_hitArea2Name.Count > 0)
            {
                foreach (KeyValuePair<string, string> current in _hitArea2Name)
                {
                    float left;
                    float right;
                    float top;
                    float bottom;
                    if (GetSimpleRect(current.Key, out left, out right, out top, out bottom))
                    {
                        Matrix4x4 tr = Matrix4x4.identity;
                        tr.SetTRS(Vector3.zero, Quaternion.Euler(0f, 0f, 0f), Vector3.one);
                        Matrix4x4 live2DCanvasPos = Matrix4x4.identity;
                        Vector3 s = new Vector3(1f, 1f, 1f);
                        live2DCanvasPos.SetTRS(Vector3.zero, Quaternion.identity, s);
                        HitAreaUtil.DrawRect(transform.localToWorldMatrix * tr * live2DCanvasPos * Matrix4x4.identity, left, right, top, bottom);
                    }
                }
            }
        }
        //控制单独模块
        private void OnInterActiveMotion(string param, float step, float weight = 1f)
        {
            // setParamFloat overwrites the named parameter with the interaction's step at the
            // given weight.
            _live2DModel.setParamFloat(param, step, weight);
        }
        //设置主动作
        private void OnActiveMotion(int index, int motionIndex)
        {
            // index is the caller's position in interactList. A motionIndex outside mainMotionList
            // is ignored.
            if (mainMotionList.Count > motionIndex)
            {
                if (curMotionSelect != motionIndex)
                {
                    // LastMotion is recorded only when actually switching, so triggering the
                    // motion already playing keeps the earlier LastMotion.
                    interactList[index].LastMotion = curMotionSelect;
                }
                // The InteractData's finish handler is registered before playback, so Update calls
                // it when this motion ends.
                RegisterMotionFinished(mainMotionList[motionIndex].Name, new Action(interactList[index].OnMotionFin));
                PlayMainMotion(mainMotionList[motionIndex].Name);
            }
        }
        //退回lastMotion
        private void OnMotionFin(int index, int motionIndex)
        {
            if (mainMotionList.Count > motionIndex)
            {
                // A new Action built from the same target and method is equal for Delegate.Remove,
                // so this removes the handler registered in OnActiveMotion from the motion that
                // just finished.
                UnregisterMotionFinished(mainMotionList[curMotionSelect].Name, new Action(interactList[index].OnMotionFin));
                PlayMainMotion(mainMotionList[motionIndex].Name);
            }
        }

        /// <summary>
        /// Draws each hit rectangle, scaled by localScale and shifted by Offset, plus the model
        /// canvas outline. It dereferences _live2DModel and _modelMatrix, so CreateModel must have
        /// run first.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (_hitArea2Name.Count > 0)
            {
                foreach (KeyValuePair<string, string> current in _hitArea2Name)
                {
                    float left;
                    float right;
                    float top;
                    float bottom;
                    if (GetSimpleRect(current.Key, out left, out right, out top, out bottom))
                    {
                        Vector3[] corners = new Vector3[5];
                        corners[0].x = left;
                        corners[0].y = top;
                        corners[1].x = right;
                        corners[1].y = top;
                        corners[2].x = right;
                        corners[2].y = bottom;
                        corners[3].x = left;
                        corners[3].y = bottom;
                        corners[4].x = left;
                        corners[4].y = top;
                        for (int i = 1; i < corners.Length; i++)
                        {
                            // The start point is scaled by localScale.x and the end point by
                            // localScale.y.
                            Gizmos.DrawLine(corners[i - 1] * transform.localScale.x + Offset, corners[i] * transform.localScale.y + Offset);
                        }
                    }
                }
            }
            // Both sides are scaled by the X scale, matching GetSimpleRect's conversion.
            float canvasWidth = _live2DModel.getCanvasWidth() * _modelMatrix.getScaleX() * 1f;
            float canvasHeight = _live2DModel.getCanvasHeight() * _modelMatrix.getScaleX() * 1f;
            Vector2[] outline = new Vector2[]
			{
				new Vector2(-canvasWidth / 2f, canvasHeight / 2f),
				new Vector2(canvasWidth / 2f, canvasHeight / 2f),
				new Vector2(canvasWidth / 2f, -canvasHeight / 2f),
				new Vector2(-canvasWidth / 2f, -canvasHeight / 2f),
				new Vector2(-canvasWidth / 2f, canvasHeight / 2f)
			};
            for (int j = 1; j < outline.Length; j++)
            {
                Gizmos.DrawLine((Vector3)outline[j - 1] + Offset, (Vector3)outline[j] + Offset);
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < interactList.Count; i++)
            {
                // Removes the two delegates assigned in Start. onMotionFin is left as it is.
                interactList[i].onInteractMotion -= OnInterActiveMotion;
                interactList[i].onActiveMotion -= OnActiveMotion;
            }
        }

        /// <summary>
        /// 模型偏移
        /// </summary>
        public Vector3 Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        /// <summary>
        /// 用于坐标换算的摄像机
        /// </summary>
        public Camera CurCam
        {
            get
            {
                return _curCam;
            }
            set
            {
                _curCam = value;
            }
        }
        /// <summary>
        /// Unity calls this after each camera renders, so with several cameras the model can update
        /// more than once per frame. Drawing happens only when the render mode is 0.
        /// </summary>
        private void OnRenderObject()
        {
            if (_live2DModel == null)
            {
                CreateModel();
            }
            _live2DModel.update();
            if (_live2DModel.getRenderMode() == 0)
            {
                _live2DModel.draw();
            }
        }
    }
}
