/*
 * Loading screen behaviour: on Start it finds its widgets under the LoadingCanvas object, loads a
 * background texture and picks a random tip text. Each frame it mirrors GameSceneManager's loading
 * progress into a fill bar, a percentage label and the position of a character along the bar. The
 * texture path is kept so OnDestroy can unload it, and the main camera's clear flags switch to a
 * solid colour in Awake and back to skybox on destroy.
 */
using Game.Config;
using Summoner;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour {
	//进度条显示图片
	private Image mImage;
	//进度条显示文本
	private Text mText;
	//提示文本
	private Text mTipText;
	//加载进度
	private float mProgress;
	//人物
	private GameObject role;
	//背景图片路径
	private string texturePath;
	//进度条长度
	private float width = 2208;

    private void Awake()
    {
		Camera.main.clearFlags = CameraClearFlags.Color;
    }
    void Start () {
		Canvas mCanvas = GameObject.Find ("LoadingCanvas").GetComponent<Canvas>();
		mImage = mCanvas.transform.Find ("LoadingUI/Slide/Loading").GetComponent<Image> ();
		mText = mCanvas.transform.Find ("LoadingUI/Slide/Text").GetComponent<Text> ();
		mTipText = mCanvas.transform.Find("LoadingUI/Slide/tipText").GetComponent<Text>();
		role = mCanvas.transform.Find("LoadingUI/Slide/Spine").gameObject;
		RawImage raw = mCanvas.transform.Find("RawImage").GetComponent<RawImage>();
		// Random.Range with int bounds excludes the maximum, so roll is 1 to 6; one build
		// identifier always uses loading6 instead.
		int roll = Random.Range(1, 7);
		if(Application.identifier == "com.sytefen.nearme.gamecenter")
		{
			texturePath = "loading6";
		}
		else
		{
			texturePath = "loading" + roll;
		}
		raw.texture = AssetManager.LoadTextureSync(texturePath);

		//获得语言ID
		int id = Random.Range(54000, 54100);
		// IDs are drawn from 54000 to 54099 and redrawn until one has a config.
		TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(id);

		while(config == null)
		{
			id = Random.Range(54000, 54100);
			config = DataCenter.Instance.GetConfigData<TranslationConfig>(id);
		}
		if (config != null)
		{
			mTipText.text = config.text;
		}
	}

    // Update is called once per frame
	void Update () {
		mProgress = GameSceneManager.Instance.LoadingProgress;
		// Progress is expected in 0..1, and the label receives it as a whole percent; for example,
		// 0.427 becomes 42.
		mImage.fillAmount = mProgress;
		
		TranslationConfig data = DataCenter.Instance.GetConfigData<TranslationConfig>(11014124);

		data.SetText(mText, (int)(mProgress * 100));
		SetRolePos(mProgress);
	}

	private void  OnDestroy()
	{
		if (texturePath != null && !string.IsNullOrEmpty(texturePath))
		{
			AssetManager.UnloadTexture(texturePath);
		}
		texturePath = null;

		if (Camera.main != null)
		{
			Camera.main.clearFlags = CameraClearFlags.Skybox;
		}
	}

	//设置人物位置
	public void SetRolePos(float progress)
	{
		// With width 2208, the role starts at -1104 at progress 0 and is capped at
		// width*progress/2-50. At progress 0.5, x is 0 against a cap of 502. At progress 1, x
		// would be 1104 and is held at 1054. The cap only takes effect above about 0.955 progress.
		float x = -width / 2 + width * progress;
		if(x> width * progress / 2 - 50 )
		{
			x = width * progress / 2 - 50;
		}
		role.transform.localPosition =  new Vector3(x, role.transform.localPosition.y, role.transform.localPosition.z);
	}
}
