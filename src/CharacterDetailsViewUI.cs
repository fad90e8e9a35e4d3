/*
 * Shows an enlarged view of one warship that switches between a Spine skeleton of the character
 * (Role) and the 3D ship model. The ship is drawn by a camera from the controller into a 2500x2500
 * RenderTexture shown on a RawImage. ShowUI stores the config, ship model and outside camera,
 * hides that camera and forwards the UI. OnVisible then sets the camera's distance limits, shows
 * the Role view, starts the scroll-wheel coroutine and loads the Spine animation. Swipes pan the
 * skeleton or spin the ship, and the scroll wheel scales the skeleton or moves the camera. The
 * shared curRole field decides which of these each input affects.
 */
using DG.Tweening;
using Game;
using Game.Config;
using Game.SDK.Analyse;
using Game.UI;
using Manager;
using Spine.Unity;
using Summoner;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharacterDetailsViewUI : UIBase<CharacterDetailsViewUI>
{
    /// <summary>
    /// Which view is enlarged. None means the panel is closed, and it is the only value that ends
    /// the RoleZoom coroutine.
    /// </summary>
    private enum EnumEnlargeType
    {
        None,
        Ship,
        Role
    }

    private CharacterDetailsController controller;

    private Image iconImg;

    private Image txtImg;

    private SkeletonAnimation bigModelAnim;

    private Transform bigSkeletonTrans;

    private GameObject bigShipModelObj;

    /// <summary>
    /// Scale limits for the skeleton. SetSkeletModelScale clamps against the x component only.
    /// </summary>
    private Vector3 bigSkeletonMaxScale;

    private Vector3 bigSkeletonMinScale;

    /// <summary>
    /// Set to 90 in OnLoad and kept across openings. ShowBigShipModel writes bigSkeletonMaxScale
    /// straight to localScale without updating this field, so the next scroll step starts from this
    /// stored value.
    /// </summary>
    private float curSkeleScale;

    private float PushSpeed;

    /// <summary>
    /// Camera local position captured in OnVisible and restored by CloseEnLargeShipPanel.
    /// </summary>
    private Vector3 currentDistance;

    /// <summary>
    /// Bounds on the camera's local z, 1.5 on either side of its starting z. For example, a start z
    /// of -10 gives maxDistance -11.5 and minDistance -8.5.
    /// </summary>
    private float maxDistance;

    private float minDistance;

    private Transform bigCameraTrans;

    private GameObject cameraObj;

    private GameObject roleShipBtn;

    private GameObject zoomBtn;

    private GameObject roleInfoObj;

    private GameObject roleName;

    private GameObject logo;

    private GameObject qRcode;

    private Text roleInfoText;

    private GameObject shareBtn;

    private EnumEnlargeType curRole;

    private WarshipConfig warshipConfig;

    private GameObject shipModel;

    private bool isBook;

    /// <summary>
    /// The figure and profile from the last opening, kept so their Spine asset can be unloaded when
    /// a different figure is shown.
    /// </summary>
    private ShipFigureConfig preFigure;

    private WarShipProfile preShipProfile;

    private WarShipProfile curShipProfile;

    private float cameraSpeed = 25f;

    private byte moveSpeed = 2;

    private RenderTexture rt;

    /// <summary>
    /// True while the description still has to be typed out. It is cleared when the tween finishes
    /// or the ship view is shown, so later Role views set the text at once.
    /// </summary>
    private bool textMove = true;

    public override string ComponentName => "CharacterDetailsViewUI";

    protected override string ComponentPath => "CharacterDetailsViewUI";

    public override EnumUIType ComponentType => EnumUIType.Camp;

    public override void SetController(Controller c)
    {
        controller = (c as CharacterDetailsController);
    }

    /// <summary>
    /// Reads warshipConfig for the name, type icon and stars, so warshipConfig must be assigned
    /// before the UI loads.
    /// </summary>
    protected override void OnLoad()
    {
        bigSkeletonTrans = GetUIObject("left_item/renwu/spin_SkeletonRenderer").transform;
        bigModelAnim = bigSkeletonTrans.GetComponent<SkeletonAnimation>();
        zoomBtn = GetUIObject("zoom_but");
        EventTriggerListener.Get(zoomBtn).onClick = CloseEnLargeShipPanel;
        iconImg = GetUIObject("Role_ship/Role_ship").GetComponent<Image>();
        txtImg = GetUIObject("Role_ship/Role_ship/txt").GetComponent<Image>();
        roleInfoObj = GetUIObject("info");
        roleName = GetUIObject("info/name");
        Text nameText = GetUIObject(roleName.transform, "name").GetComponent<Text>();
        TranslationConfig configData = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(74160);
        if (configData != null)
        {
            configData.SetText(nameText, warshipConfig.name);
        }
        Image typeIcon = GetUIObject(roleName.transform, "type").GetComponent<Image>();
        CommonFunction.GetShipTypeIconNameByType(typeIcon, warshipConfig.Class);
        Transform transform = GetUIObject(roleName.transform, "star").transform;
        // Turns on the first `star` children and turns off the rest. For example, star = 3 with 5
        // children leaves children 0–2 on and 3–4 off.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i < warshipConfig.star)
            {
                transform.GetChild(i).gameObject.SetActive(value: true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(value: false);
            }
        }
        logo = GetUIObject("logo");
        qRcode = GetUIObject("QRcode");
        roleInfoText = GetUIObject("info/Info/info1").GetComponent<Text>();
        EventTriggerListener.Get(GetUIObject("Background_group/BigFrame_bg")).onClick = ClickBg;
        roleShipBtn = GetUIObject("Role_ship");
        EventTriggerListener.Get(roleShipBtn).onClick = SwitchRoleShip;
        shareBtn = GetUIObject("btnShare");
        ShareUI.Instance.SetShareBtn(shareBtn, isShow: false);
        EventTriggerListener.Get(shareBtn).onClick = ShareBtnClick;
        bigShipModelObj = GetUIObject("left_item/chuan");
        // 16-bit depth buffer. The texture is destroyed in OnUnLoad.
        rt = new RenderTexture(2500, 2500, 16);
        bigShipModelObj.GetComponent<RawImage>().texture = rt;
        // GetCamera also points the camera's targetTexture at rt.
        bigCameraTrans = GetCamera(rt);
        bigSkeletonMaxScale = new Vector3(120f, 120f, 0f);
        bigSkeletonMinScale = new Vector3(60f, 60f, 0f);
        curSkeleScale = 90f;
        PushSpeed = 300f;
        RegisterTouchEvent();
    }

    /// <summary>
    /// The texture is detached from the RawImage and the camera before Destroy(rt), so neither
    /// keeps a destroyed texture. Clearing preFigure makes the next OnVisible treat its figure as
    /// new and skip unloading.
    /// </summary>
    protected override void OnUnLoad()
    {
        preFigure = null;
        bigShipModelObj.GetComponent<RawImage>().texture = null;
        if ((bool)bigCameraTrans)
        {
            bigCameraTrans.GetComponent<Camera>().targetTexture = null;
        }
        UnRegisterTouchEvent();
        UnityEngine.Object.Destroy(rt);
    }

    /// <summary>
    /// OnLoad and OnVisible read these fields, so they are all assigned before UIManager.Forward.
    /// The outside camera is hidden here and turned back on only in CloseEnLargeShipPanel.
    /// </summary>
    public void ShowUI(WarshipConfig mWarshipConfig, GameObject mShipModel, GameObject mCamera, bool mBook = false, WarShipProfile shipProfile = null)
    {
        curShipProfile = shipProfile;
        cameraObj = mCamera;
        warshipConfig = mWarshipConfig;
        shipModel = mShipModel;
        InitShipModel(shipModel);
        isBook = mBook;
        cameraObj.SetActive(value: false);
        UIManager.Instance.Forward(Instance);
    }

    protected override void OnVisible()
    {
        // The camera reference is fetched again if the earlier one is gone.
        if (bigCameraTrans == null)
        {
            bigCameraTrans = GetCamera(rt);
        }
        bigCameraTrans.gameObject.SetActive(value: true);
        currentDistance = bigCameraTrans.localPosition;
        maxDistance = currentDistance.z - 1.5f;
        minDistance = currentDistance.z + 1.5f;
        curRole = EnumEnlargeType.Ship;
        textMove = true;
        // Applies the stored scale and centres the skeleton. ShowBigShipModel then overrides the
        // scale with the maximum for the Role view.
        bigSkeletonTrans.localScale = new Vector3(curSkeleScale, curSkeleScale);
        bigSkeletonTrans.localPosition = Vector3.zero;
        curRole = EnumEnlargeType.Role;
        ShowBigShipModel();
        // Runs on the CoroutineManager singleton and polls the scroll wheel until curRole becomes
        // None.
        Singleton<CoroutineManager>.Instance.StartCoroutine(RoleZoom());
        ShipFigureConfig configData = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(warshipConfig.figureId);
        // The previous Spine asset is unloaded only when the figure config changes. Book mode
        // takes the old path from the figure's first skill path, otherwise from the previous
        // profile. If neither applies, the path stays empty.
        if (preFigure != configData)
        {
            if (preFigure != null)
            {
                string text = string.Empty;
                if (isBook)
                {
                    text = preFigure.SkillPathList[0];
                }
                else if (preShipProfile != null)
                {
                    text = preShipProfile.SpinePath;
                }
                AssetManager.Unload(text, false);
            }
            preFigure = configData;
            preShipProfile = curShipProfile;
        }
        // In book mode the path and animation come from the figure config. Otherwise the path is
        // the profile's SpinePath, and the animation is the skin's mvpFigure when GirlSkinId is
        // nonzero, else the profile figure's mvpFigure.
        string path = (!isBook) ? curShipProfile.SpinePath : configData.SkillPathList[0];
        Util.ChangeSkillSpineAni(bigModelAnim, path, (!isBook) ? ((curShipProfile.GirlSkinId != 0) ? Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(curShipProfile.GirlSkinId).mvpFigure : curShipProfile.FigureConfig.mvpFigure) : configData.mvpFigure);
    }

    /// <summary>
    /// Offsets the model 0.1 on z and yaws it 150°. CloseEnLargeShipPanel puts it back to the
    /// origin with no rotation.
    /// </summary>
    private void InitShipModel(GameObject shipModel)
    {
        shipModel.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        shipModel.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);
    }

    /// <summary>
    /// Setting curRole to None stops RoleZoom and makes the swipe handler ignore input. The camera
    /// hidden in ShowUI is turned back on before going back.
    /// </summary>
    private void CloseEnLargeShipPanel(PointerEventData data)
    {
        bigCameraTrans.localPosition = currentDistance;
        curRole = EnumEnlargeType.None;
        shipModel.transform.localRotation = Quaternion.identity;
        shipModel.transform.localPosition = Vector3.zero;
        bigCameraTrans.gameObject.SetActive(value: false);
        cameraObj.SetActive(value: true);
        UIManager.Instance.Backward(true, null);
    }

    /// <summary>
    /// Toggles the info panel in the Role view only.
    /// </summary>
    private void ClickBg(PointerEventData data)
    {
        if (curRole == EnumEnlargeType.Role)
        {
            roleInfoObj.SetActive(!roleInfoObj.activeSelf);
        }
    }

    /// <summary>
    /// Shows the name, logo and QR code and hides the buttons and touch effect, so the screenshot
    /// shows only these. Everything is restored only inside the screenshot callback.
    /// </summary>
    private void ShareBtnClick(PointerEventData data)
    {
        if (roleName != null && !roleName.activeSelf)
        {
            roleName.SetActive(value: true);
        }
        if (logo != null && !logo.activeSelf)
        {
            logo.SetActive(value: true);
        }
        if (qRcode != null && !qRcode.activeSelf)
        {
            qRcode.SetActive(value: true);
        }
        shareBtn.SetActive(value: false);
        roleShipBtn.SetActive(value: false);
        zoomBtn.SetActive(value: false);
        InputManager.Instance.HideCurrentTouchEffect();
        ScreenShotUtil.TakeScreenShot(delegate(string path, Texture2D tex)
        {
            UDebug.Log(path);
            string value = string.Empty;
            string comment = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(79003).text;
            ShareUI.Instance.ShowUI(path, tex, value, comment);
            if (roleName != null && roleName.activeSelf)
            {
                roleName.SetActive(value: false);
            }
            if (logo != null && logo.activeSelf)
            {
                logo.SetActive(value: false);
            }
            if (qRcode != null && qRcode.activeSelf)
            {
                qRcode.SetActive(value: false);
            }
            shareBtn.SetActive(value: true);
            roleShipBtn.SetActive(value: true);
            zoomBtn.SetActive(value: true);
        });
    }

    /// <summary>
    /// From Role this switches to Ship. From Ship or None it switches to Role. InitShipModel then
    /// undoes any rotation made by earlier swipes.
    /// </summary>
    private void SwitchRoleShip(PointerEventData data)
    {
        if (curRole == EnumEnlargeType.Role)
        {
            curRole = EnumEnlargeType.Ship;
        }
        else
        {
            curRole = EnumEnlargeType.Role;
        }
        ShowBigShipModel();
        InitShipModel(shipModel);
    }

    private void RegisterTouchEvent()
    {
        InputManager.Instance.swipeEvent += OnSwipe;
    }

    private void UnRegisterTouchEvent()
    {
        InputManager.Instance.swipeEvent -= OnSwipe;
    }

    private void ShowBigShipModel()
    {
        // Role view: hides the ship image, shows the skeleton at maximum scale and swaps the
        // toggle button's sprites.
        if (curRole == EnumEnlargeType.Role)
        {
            bigShipModelObj.SetActive(value: false);
            bigSkeletonTrans.gameObject.SetActive(value: true);
            iconImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "comm_btn_t_ship");
            txtImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "icon_txt_jianch");
            bigSkeletonTrans.localScale = bigSkeletonMaxScale;
            roleInfoObj.SetActive(value: true);
            if (textMove)
            {
                // The typing duration is des.Length / 30 seconds using integer division. For
                // example, 90 characters take 3 s, and fewer than 30 give 0.
                NarratorText(warshipConfig.des, roleInfoText, warshipConfig.des.Length / 30);
            }
            else
            {
                Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78017)?.SetText(roleInfoText, warshipConfig.des);
            }
        }
        else
        {
            bigShipModelObj.SetActive(value: true);
            bigSkeletonTrans.gameObject.SetActive(value: false);
            iconImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "comm_btn_t_role");
            txtImg.sprite = AssetManager.FetchSpriteSync("characterDetial", "icon_txt_renx");
            roleInfoObj.SetActive(value: false);
            // Once the ship view has been shown, later Role views set the description at once
            // instead of typing it.
            textMove = false;
            if (bigCameraTrans == null)
            {
                bigCameraTrans = GetCamera(rt);
            }
        }
    }

    /// <summary>
    /// The controller supplies the camera, which is redirected here to render into rt.
    /// </summary>
    private Transform GetCamera(RenderTexture rt)
    {
        Camera shipDetailCamer = controller.GetShipDetailCamer();
        shipDetailCamer.targetTexture = rt;
        return shipDetailCamer.transform;
    }

    /// <summary>
    /// The text is cleared first so DOText types from empty. SetFreezed(true) stays on until the
    /// tween completes.
    /// </summary>
    public void NarratorText(string s, Text tText, float time)
    {
        SetFreezed(true);
        Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(78017)?.SetText(tText, string.Empty);
        tText.DOText(s, time).SetEase(Ease.Linear).OnComplete(delegate
        {
            SetFreezed(false);
            textMove = false;
        });
    }

    private void OnSwipe(Gesture gesture)
    {
        if (curRole == EnumEnlargeType.Role)
        {
            // Axes are swapped: the swipe's y moves x, and its negated x moves y. For example, a
            // delta of (10, 5) with moveSpeed 2 adds (10, -20), and the result is then clamped to
            // ±150 on each axis.
            bigSkeletonTrans.localPosition += new Vector3(gesture.deltaPosition.y * moveSpeed, (0f - gesture.deltaPosition.x) * moveSpeed);
            bigSkeletonTrans.localPosition = new Vector3(Mathf.Clamp(bigSkeletonTrans.localPosition.x, -150f, 150f), Mathf.Clamp(bigSkeletonTrans.localPosition.y, -150f, 150f));
        }
        else if (curRole == EnumEnlargeType.Ship)
        {
            // Ship view: spins the model about the world Y axis by -0.1° per pixel of horizontal
            // swipe.
            shipModel.transform.Rotate(new Vector3(0f, (0f - gesture.deltaPosition.x) * 0.1f, 0f), Space.World);
        }
    }

    /// <summary>
    /// Only called from RoleZoom with a null gesture, which is never read. Any state other than
    /// Role goes to the camera zoom.
    /// </summary>
    private void OnPinchIn(Gesture gesture)
    {
        if (curRole == EnumEnlargeType.Role)
        {
            SetSkeletModelScale(false);
        }
        else
        {
            SetCameraZoom(false);
        }
    }

    private void OnPinchOut(Gesture gesture)
    {
        if (curRole == EnumEnlargeType.Role)
        {
            SetSkeletModelScale(true);
        }
        else
        {
            SetCameraZoom(true);
        }
    }

    /// <summary>
    /// The step is Time.deltaTime * PushSpeed, about 5 per frame at 60 fps, and the scale is
    /// clamped to [60, 120]. Calls already at a limit return without changing the scale.
    /// </summary>
    private void SetSkeletModelScale(bool bZoomOut)
    {
        if (bZoomOut)
        {
            if (curSkeleScale >= bigSkeletonMaxScale.x)
            {
                return;
            }
            curSkeleScale += Time.deltaTime * PushSpeed;
            if (curSkeleScale > bigSkeletonMaxScale.x)
            {
                curSkeleScale = bigSkeletonMaxScale.x;
            }
            bigSkeletonTrans.localScale = new Vector3(curSkeleScale, curSkeleScale);
        }
        else if (!(curSkeleScale <= bigSkeletonMinScale.x))
        {
            curSkeleScale -= Time.deltaTime * PushSpeed;
            if (curSkeleScale < bigSkeletonMinScale.x)
            {
                curSkeleScale = bigSkeletonMinScale.x;
            }
            bigSkeletonTrans.localScale = new Vector3(curSkeleScale, curSkeleScale);
        }
    }

    /// <summary>
    /// Moves along world forward at cameraSpeed units per second while the local z is checked. The
    /// check comes before the move, so the last step can pass the bound by up to one frame's
    /// movement.
    /// </summary>
    public void SetCameraZoom(bool bZoomOut)
    {
        if (bZoomOut && bigCameraTrans.localPosition.z < minDistance)
        {
            bigCameraTrans.Translate(Vector3.forward * Time.deltaTime * cameraSpeed, Space.World);
        }
        else if (!bZoomOut && bigCameraTrans.localPosition.z > maxDistance)
        {
            bigCameraTrans.Translate(-Vector3.forward * Time.deltaTime * cameraSpeed, Space.World);
        }
    }

    /// <summary>
    /// Waits one frame, then checks the scroll wheel each frame. Scrolling down calls OnPinchIn and
    /// scrolling up calls OnPinchOut, until the panel closes.
    /// </summary>
    private IEnumerator RoleZoom()
    {
        yield return StaticCoroutine.waitForFrame;
        while (curRole != EnumEnlargeType.None)
        {
            if (Input.GetAxis("Mouse ScrollWheel") < 0f)
            {
                OnPinchIn(null);
            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0f)
            {
                OnPinchOut(null);
            }
            yield return StaticCoroutine.waitForFrame;
        }
    }
}
