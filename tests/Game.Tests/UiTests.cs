/*
 * Exercises the game's UI components through their visible results: mesh effects on Text and
 * Image, sliced filling, the scroll-list cell layout, toggle helpers, the click listener, the
 * panel manager, the gray material and particle screen fitting. Mesh tests attach MeshProbe after
 * the effect under test, mark the graphic's vertices dirty and rebuild it, then assert on the
 * vertices the probe copied out. Components whose serialized fields must be set before they wake
 * are created through AddWithFields. UIManager.Instance is shared across tests, so the manager
 * tests clear it before and after use; the click test unregisters its EventCenter listener in a
 * finally block for the same reason.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    // Last mesh modifier on a graphic: keeps the vertices the effects before it left.
    private class MeshProbe : MonoBehaviour, IMeshModifier
    {
        /// <summary>
        /// Copies of every vertex in the helper, in vertex-index order; tests index it as four
        /// vertices per quad or six per triangle, depending on what the effect leaves.
        /// </summary>
        public List<UIVertex> Verts = new List<UIVertex>();
        /// <summary>
        /// The same mesh expanded by its triangle indices, as GetUIVertexStream fills it.
        /// </summary>
        public List<UIVertex> Stream = new List<UIVertex>();

        public void ModifyMesh(VertexHelper vh)
        {
            // Clearing makes a second rebuild replace the record; without it the Sliced check in
            // the four-colour test would still see the earlier coloured vertices and fail.
            Verts.Clear();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                UIVertex v = new UIVertex();
                // Copies vertex i into v by reference; the struct is then added by value.
                vh.PopulateUIVertex(ref v, i);
                Verts.Add(v);
            }
            vh.GetUIVertexStream(Stream);
        }
    }

    // A panel as the UI manager sees it; like UIBase it leaves the manager's list when unloaded.
    private class Panel : IUIBase
    {
        /// <summary>
        /// Counters read by the UIManager tests to prove how often the manager called each panel.
        /// </summary>
        public int Updates;
        public int Unloads;
        private readonly EnumUIType type;

        public Panel(EnumUIType type)
        {
            this.type = type;
        }

        public void Init() { }
        public bool Load(int layer = 0) { return true; }
        public void UnLoad()
        {
            Unloads++;
            // Removing itself from inside UnLoad means the manager's list shrinks while the
            // manager may be looping over it; the type-unload test checks that no panel is skipped
            // or unloaded twice.
            UIManager.Instance.RemoveUIComponent(this);
        }
        public void Update() { Updates++; }
        public void SetVisible(bool isVisible, int layer = 0) { }
        public void SetFreezed(bool isFreezed) { }
        public void Refresh() { }
        /// <summary>
        /// The enum name, for example "Camp", serves as the component name.
        /// </summary>
        public string ComponentName { get { return type.ToString(); } }
        public EnumUIType ComponentType { get { return type; } }
        public bool IsVisible { get { return true; } }
        public bool IsReturn { get; set; }
        public bool IsLoad { get { return true; } }
        public void SetParentUI(IUIBase parentUI) { }
        public void SetController(Controller c) { }
        public void Dispose() { }
    }

    // Serialized fields of a component are filled before it wakes, as loading a prefab does.
    private static T AddWithFields<T>(GameObject go, params object[] nameValues) where T : Component
    {
        // In Unity a component added to an inactive object does not run Awake or OnEnable until
        // the object is activated, so the fields below are in place when it wakes.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // nameValues alternates field name and value; an odd count throws at nameValues[i + 1],
        // and an unknown name makes GetField return null and SetValue throw.
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            // Only non-public instance fields declared on T itself are found; a private field of a
            // base class would not be.
            typeof(T).GetField((string)nameValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, nameValues[i + 1]);
        }
        go.SetActive(true);
        return component;
    }

    private static MeshProbe Build(Graphic graphic)
    {
        // The probe is added after the graphic's existing components, so it runs after their mesh
        // modifiers and sees their combined output.
        MeshProbe probe = graphic.gameObject.AddComponent<MeshProbe>();
        graphic.SetVerticesDirty();
        // Rebuild only regenerates geometry when the vertices are dirty, which the previous line
        // guarantees.
        graphic.Rebuild(CanvasUpdate.PreRender);
        return probe;
    }

    private static Text MakeText(string text)
    {
        // A new Graphic gets a 100x100 RectTransform centred on its pivot, so text starts at x
        // -50; the font size of 10 gives the 5-wide, 10-tall cells the expectations use.
        Text label = new GameObject("text").AddComponent<Text>();
        label.fontSize = 10;
        label.text = text;
        return label;
    }

    [Fact]
    public void TextSpacingShiftsEachCharacterByItsIndexWithinItsLine()
    {
        PlayerLoop.Reset();
        Text text = MakeText("ab\ncd\nef");
        // A spacing of 3 moves the second character of each line by 3 and the first by 0.
        text.gameObject.AddComponent<TextSpacing>()._textSpacing = 3f;

        MeshProbe probe = Build(text);

        // Cells are 5 wide from x -50; the newline cells sit between the lines. Each line restarts at 0.
        float[] left = { -50f, -45f + 3f, -50f, -45f + 3f, -50f, -45f + 3f };
        // Indices 2 and 5 are the newline cells, which are skipped; 'b' at index 1 is expected at
        // -45 + 3 = -42.
        int[] chars = { 0, 1, 3, 4, 6, 7 };
        for (int c = 0; c < chars.Length; c++)
        {
            // Helper vertices of a cell: top-left, top-right, bottom-right, bottom-left.
            Assert.Equal(left[c], probe.Verts[chars[c] * 4].position.x, 3);
            Assert.Equal(left[c] + 5f, probe.Verts[chars[c] * 4 + 1].position.x, 3);
            Assert.Equal(left[c] + 5f, probe.Verts[chars[c] * 4 + 2].position.x, 3);
            Assert.Equal(left[c], probe.Verts[chars[c] * 4 + 3].position.x, 3);
        }
    }

    [Fact]
    public void GradientColoursEachVertexByItsHeightBetweenBottomAndTop()
    {
        PlayerLoop.Reset();
        Text text = MakeText("a\nb");
        text.gameObject.AddComponent<UGUIGradient>().SetColor(new Color32(200, 100, 50, 255), new Color32(0, 0, 0, 255));

        MeshProbe probe = Build(text);

        // Three cells of two triangles, rebuilt as a plain triangle stream; y runs from 30 to 50.
        Assert.Equal(18, probe.Verts.Count);
        foreach (UIVertex v in probe.Verts)
        {
            // Colours are compared exactly, so positions must land exactly on 30, 40 or 50; y 40
            // is halfway, giving half of (200, 100, 50).
            Color32 expected = v.position.y == 50f ? new Color32(200, 100, 50, 255) : v.position.y == 40f ? new Color32(100, 50, 25, 255) : new Color32(0, 0, 0, 255);
            Assert.Equal(expected, v.color);
        }
    }

    [Fact]
    public void VerticalTextStacksGlyphsDownwardKeepingTheirSize()
    {
        PlayerLoop.Reset();
        VerticalText text = new GameObject("vertical").AddComponent<VerticalText>();
        text.fontSize = 10;
        text.text = "ab";

        MeshProbe probe = Build(text);

        // Centres (-47.5, 45) and (-42.5, 45) map to (-45, 47.5) and (-45, 42.5); the cells stay 5x10.
        Assert.Equal(12, probe.Verts.Count);
        // Each glyph runs left-top, right-top, right-bottom, right-bottom, left-bottom, left-top:
        // two triangles sharing the diagonal; the second glyph sits 5 below the first.
        Vector2[] expected =
        {
            new Vector2(-47.5f, 52.5f), new Vector2(-42.5f, 52.5f), new Vector2(-42.5f, 42.5f),
            new Vector2(-42.5f, 42.5f), new Vector2(-47.5f, 42.5f), new Vector2(-47.5f, 52.5f),
            new Vector2(-47.5f, 47.5f), new Vector2(-42.5f, 47.5f), new Vector2(-42.5f, 37.5f),
            new Vector2(-42.5f, 37.5f), new Vector2(-47.5f, 37.5f), new Vector2(-47.5f, 47.5f),
        };
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i].x, probe.Verts[i].position.x, 3);
            Assert.Equal(expected[i].y, probe.Verts[i].position.y, 3);
        }
    }

    [Fact]
    public void XRayScalesEachGlyphEdgeLinearlyFromTheFirstEdgeToTheLast()
    {
        PlayerLoop.Reset();
        Text text = MakeText("ab");
        TextToX_Ray ray = text.gameObject.AddComponent<TextToX_Ray>();
        ray.scale_LT = 1f;
        ray.scale_RT = 1.6f;
        ray.deep_L = 1f;
        ray.deep_R = 0.4f;

        MeshProbe probe = Build(text);

        // Four edges: top scale 1, 1.2, 1.4, 1.6 and x scale 1, 0.8, 0.6, 0.4; bottoms keep scale 1.
        // Order per glyph: left-top, right-top, right-bottom, right-bottom, left-bottom, left-top.
        Vector2[] expected =
        {
            new Vector2(-50f, 50f), new Vector2(-36f, 60f), new Vector2(-36f, 40f),
            new Vector2(-36f, 40f), new Vector2(-50f, 40f), new Vector2(-50f, 50f),
            new Vector2(-27f, 70f), new Vector2(-16f, 80f), new Vector2(-16f, 40f),
            new Vector2(-16f, 40f), new Vector2(-27f, 40f), new Vector2(-27f, 70f),
        };
        Assert.Equal(12, probe.Verts.Count);
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Equal(expected[i].x, probe.Verts[i].position.x, 3);
            Assert.Equal(expected[i].y, probe.Verts[i].position.y, 3);
        }
    }

    private static Sprite MakeSprite(float width, float height, Vector4 border)
    {
        // Texture2D takes integer sizes, so fractional widths are truncated here while the sprite
        // rect keeps the float values.
        Texture2D texture = new Texture2D((int)width, (int)height);
        // Border is left, bottom, right, top in pixels; pixels per unit 100, no extrusion and a
        // full-rect mesh.
        return Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f, 0u, SpriteMeshType.FullRect, border);
    }

    [Fact]
    public void FourColorImageGivesEachCornerItsColourOnlyWhenSimple()
    {
        PlayerLoop.Reset();
        ImageFourColor image = new GameObject("four").AddComponent<ImageFourColor>();
        image.sprite = MakeSprite(100f, 100f, Vector4.zero);
        image.leftDownColor = Color.red;
        image.leftUpColor = Color.green;
        image.rightUpColor = Color.blue;
        image.rightDownColor = Color.black;

        MeshProbe probe = Build(image);

        // A simple image is expected as a single quad in the order left-bottom, left-top,
        // right-top, right-bottom, each corner with its own colour.
        Assert.Equal(4, probe.Verts.Count);
        Assert.Equal(new Vector3(-50f, -50f, 0f), probe.Verts[0].position);
        Assert.Equal((Color32)Color.red, probe.Verts[0].color);
        Assert.Equal(new Vector3(-50f, 50f, 0f), probe.Verts[1].position);
        Assert.Equal((Color32)Color.green, probe.Verts[1].color);
        Assert.Equal(new Vector3(50f, 50f, 0f), probe.Verts[2].position);
        Assert.Equal((Color32)Color.blue, probe.Verts[2].color);
        Assert.Equal(new Vector3(50f, -50f, 0f), probe.Verts[3].position);
        Assert.Equal((Color32)Color.black, probe.Verts[3].color);

        // Setting type marks the graphic dirty, so the rebuild below regenerates the mesh; sliced
        // geometry is expected to fall back to the default white vertex colour.
        image.type = Image.Type.Sliced;
        image.Rebuild(CanvasUpdate.PreRender);
        Assert.All(probe.Verts, v => Assert.Equal((Color32)Color.white, v.color));
    }

    [Fact]
    public void FourColorImageKeepsTheSpriteAspectAroundThePivot()
    {
        PlayerLoop.Reset();
        ImageFourColor image = new GameObject("four").AddComponent<ImageFourColor>();
        image.sprite = MakeSprite(200f, 100f, Vector4.zero);
        image.preserveAspect = true;

        MeshProbe probe = Build(image);

        // A 2:1 sprite in the 100x100 rect: height 50, centred by pivot 0.5.
        Assert.Equal(new Vector3(-50f, -25f, 0f), probe.Verts[0].position);
        Assert.Equal(new Vector3(50f, 25f, 0f), probe.Verts[2].position);
    }

    [Theory]
    [InlineData(0.1f, 0, 3, -40f, 0.1f)]
    [InlineData(0.5f, 0, 6, 0f, 0.5f)]
    [InlineData(0.9f, 0, 9, 40f, 0.9f)]
    [InlineData(0.5f, 1, 6, 0f, 0.5f)]
    public void SlicedFillCutsTheGridAtTheFillAndInterpolatesTheCutUvInItsSlice(float amount, int origin, int quads, float cutX, float cutU)
    {
        PlayerLoop.Reset();
        SlicedAndFillImage image = new GameObject("bar").AddComponent<SlicedAndFillImage>();
        image.sprite = MakeSprite(100f, 100f, new Vector4(20f, 20f, 20f, 20f));
        image.type = Image.Type.Filled;
        image.fillMethod = Image.FillMethod.Horizontal;
        image.fillOrigin = origin;
        image.fillAmount = amount;

        MeshProbe probe = Build(image);

        // Rect x -50..50, borders 20 (u 0.2 and 0.8). Origin 0 keeps the left part, origin 1 the right.
        Assert.Equal(quads * 4, probe.Verts.Count);
        // The start value is beaten by the first vertex; afterwards only a strictly further x
        // replaces it, so the first vertex seen on the cut edge supplies edgeU.
        float edgeX = origin == 0 ? float.MinValue : float.MaxValue;
        float edgeU = 0f;
        foreach (UIVertex v in probe.Verts)
        {
            if (origin == 0 ? v.position.x > edgeX : v.position.x < edgeX)
            {
                edgeX = v.position.x;
                edgeU = v.uv0.x;
            }
        }
        Assert.Equal(cutX, edgeX, 3);
        Assert.Equal(cutU, edgeU, 3);
    }

    [Fact]
    public void WarpContentPlacesCellsByLineAndColumnFromTheContentTopLeft()
    {
        PlayerLoop.Reset();
        UIWarpContent warp = new GameObject("list").AddComponent<UIWarpContent>();
        warp.content = new GameObject("content").AddComponent<RectTransform>();
        warp.content.sizeDelta = new Vector2(300f, 400f);
        warp.content.pivot = new Vector2(0f, 1f);
        warp.maxPerLine = 3;
        warp.cellWidth = 100f;
        warp.cellHeight = 50f;
        warp.cellWidthSpace = 10f;
        warp.cellHeightSpace = 10f;

        // Index 4: line 1, place 1 -> column 1, row 1; cell centres by the default item pivot 0.5.
        Assert.Equal(new Vector3(160f, -85f, 0f), warp.getLocalPositionByIndex(4));
        warp.content.pivot = new Vector2(0.5f, 0.5f);
        // Moving the content pivot to the centre shifts by half the content size: 160 - 150 = 10
        // and -85 + 200 = 115.
        Assert.Equal(new Vector3(10f, 115f, 0f), warp.getLocalPositionByIndex(4));
        // Horizontal: lines are columns; index 5 is line 1, place 2 -> column 1, row 2.
        warp.content.pivot = new Vector2(0f, 1f);
        warp.arrangement = UIWarpContent.Arrangement.Horizontal;
        // Row 2 gives y -(2 x 60 + 25) = -145 while column 1 keeps x 160.
        Assert.Equal(new Vector3(160f, -145f, 0f), warp.getLocalPositionByIndex(5));
    }

    [Fact]
    public void WarpContentInitWithoutAPrefabSizesTheScrollContentAndStillReportsReady()
    {
        PlayerLoop.Reset();
        GameObject list = new GameObject("list");
        ScrollRect scroll = new GameObject("scroll").AddComponent<ScrollRect>();
        // The ScrollRect is a child of the list object, where Init is expected to find it and take
        // its content and direction.
        scroll.transform.SetParent(list.transform, false);
        scroll.horizontal = true;
        scroll.vertical = false;
        scroll.content = new GameObject("content").AddComponent<RectTransform>();
        scroll.content.anchoredPosition = new Vector2(-120f, 0f);
        UIWarpContent warp = list.AddComponent<UIWarpContent>();
        warp.maxPerLine = 2;
        warp.cellWidth = 80f;
        warp.cellHeight = 40f;
        warp.cellWidthSpace = 5f;
        int ready = 0;
        warp.onFirstInitializeItem = () => ready++;

        // No item prefab is set, so no cells are created, yet the first-initialise callback is
        // still expected once.
        warp.Init(7);

        // Horizontal from the ScrollRect; 7 entries at 2 per column make 4 columns: 4 * 85 - 5.
        Assert.Equal(UIWarpContent.Arrangement.Horizontal, warp.arrangement);
        Assert.Same(scroll.content, warp.content);
        Assert.Equal(new Vector2(335f, 100f), warp.content.sizeDelta);
        // The starting offset of -120 is expected to be reset to zero.
        Assert.Equal(Vector2.zero, warp.content.anchoredPosition);
        Assert.Equal(0, warp.content.childCount);
        Assert.Equal(1, ready);
    }

    [Fact]
    public void ToggleExtendShowsExactlyOneStateObjectForTheToggle()
    {
        PlayerLoop.Reset();
        Toggle toggle = new GameObject("toggle").AddComponent<Toggle>();
        toggle.isOn = true;
        GameObject on = new GameObject("on");
        GameObject off = new GameObject("off");
        off.SetActive(false);

        // The toggle starts on, but once the component wakes it is expected to be switched off
        // with only the off-state object shown.
        AddWithFields<ToggleExtend>(new GameObject("extend"), "toggle", toggle, "onState", on, "offState", off);
        Assert.False(toggle.isOn);
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);

        // Later changes to the toggle are expected to swap the two objects again.
        toggle.isOn = true;
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
    }

    [Fact]
    public void ToggleGroupExtendTracksTheSelectedIndexAndReportsEachChange()
    {
        PlayerLoop.Reset();
        ToggleGroup group = new GameObject("group").AddComponent<ToggleGroup>();
        group.allowSwitchOff = true;
        List<Toggle> toggles = new List<Toggle>();
        for (int i = 0; i < 3; i++)
        {
            Toggle t = new GameObject("t" + i).AddComponent<Toggle>();
            t.group = group;
            toggles.Add(t);
        }
        // The toggle list is passed as a List<Toggle>, so the private field must accept that type
        // for SetValue to succeed.
        ToggleGroupExtend extend = AddWithFields<ToggleGroupExtend>(new GameObject("extend"), "toggleGroup", group, "toggleMembers", toggles);
        List<string> seen = new List<string>();
        // Registered before the first frame, so the initial selection is reported too.
        extend.RegisterEventValueChange((state, toggle) => seen.Add(state + " " + toggle.name));

        PlayerLoop.RunFrame();
        Assert.Equal(0, extend.currentIndex);

        // Reselecting the same index, or an index outside 0..2, is expected to change nothing and
        // report nothing.
        extend.SelectedToggle(2);
        extend.SelectedToggle(2);
        extend.SelectedToggle(3);
        extend.SelectedToggle(-1);
        Assert.Equal(2, extend.currentIndex);

        group.allowSwitchOff = false;
        // With switching off disallowed the selected toggle is expected to stay on; only the
        // second call clears it and sets the index to -1.
        extend.SetAllTogglesOff();
        Assert.True(toggles[2].isOn);
        group.allowSwitchOff = true;
        extend.SetAllTogglesOff();
        Assert.Equal(-1, extend.currentIndex);

        // Each change reports the old toggle turning off before the new one turning on.
        Assert.Equal(new[] { "True t0", "False t0", "True t2", "False t2" }, seen);
    }

    [Fact]
    public void EventTriggerListenerClickRunsBothHandlersWithTheStoredDataAndAClickSoundForEach()
    {
        PlayerLoop.Reset();
        GameObject button = new GameObject("button");
        int sounds = 0;
        Action<GameEvent> sound = e => sounds++;
        EventCenter.Instance.RegisterListener(EnumEventType.OldVersionVoice, sound);
        try
        {
            // The object has no listener yet, so this click reaches no handler and plays no sound.
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EventTriggerListener listener = EventTriggerListener.Get(button);
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // A listener with no handlers set is expected to play no click sound either.
            Assert.Equal(0, sounds);

            // GetEx is expected to reuse the listener Get added, and the second call to replace
            // the stored data, so one component holds "second", 2.
            Assert.Same(listener, EventTriggerListener.GetEx(button, "first"));
            EventTriggerListener.GetEx(button, "second", 2);
            int clicks = 0;
            object[] data = null;
            listener.onClick = e => clicks++;
            listener.onClickEx = (e, objs) => data = objs;
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

            Assert.Single(button.GetComponents<EventTriggerListener>());
            Assert.Equal(1, clicks);
            Assert.Equal(new object[] { "second", 2 }, data);
            // One sound for each of the two handlers run by the single click.
            Assert.Equal(2, sounds);
        }
        finally
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.OldVersionVoice, sound);
        }
    }

    [Fact]
    public void UIManagerUpdatesEachAddedPanelOnceAndWarnsOnRemovingAnUnknownOne()
    {
        UIManager.Instance.ClearAllComponent();
        Panel a = new Panel(EnumUIType.Login);
        Panel b = new Panel(EnumUIType.Camp);
        List<string> warnings = new List<string>();
        // Only warnings are collected, so other log output does not affect the count.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Warning) warnings.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            UIManager.Instance.AddUIComponent(a);
            // The duplicate add is expected to be ignored, so a is updated once per Update.
            UIManager.Instance.AddUIComponent(a);
            UIManager.Instance.AddUIComponent(b);
            UIManager.Instance.Update();
            UIManager.Instance.RemoveUIComponent(a);
            UIManager.Instance.Update();
            // Removing a panel that is no longer present is expected to log exactly one warning.
            UIManager.Instance.RemoveUIComponent(a);

            Assert.Equal(1, a.Updates);
            Assert.Equal(2, b.Updates);
            Assert.Single(warnings);
        }
        finally
        {
            Application.logMessageReceived -= log;
            UIManager.Instance.ClearAllComponent();
        }
    }

    [Fact]
    public void UIManagerUnloadsEveryPanelOfATypeThenAllOfThem()
    {
        UIManager.Instance.ClearAllComponent();
        Panel camp1 = new Panel(EnumUIType.Camp);
        Panel camp2 = new Panel(EnumUIType.Camp);
        Panel login = new Panel(EnumUIType.Login);
        Panel camp3 = new Panel(EnumUIType.Camp);
        foreach (Panel p in new[] { camp1, camp2, login, camp3 })
        {
            UIManager.Instance.AddUIComponent(p);
        }

        // camp3 follows login, so this checks that unloading continues past a non-matching panel
        // while every Camp panel removes itself from the list.
        UIManager.Instance.UnLoadUIType(EnumUIType.Camp);
        UIManager.Instance.Update();
        Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { camp1.Unloads, camp2.Unloads, login.Unloads, camp3.Unloads });
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { camp1.Updates, camp2.Updates, login.Updates, camp3.Updates });

        UIManager.Instance.ClearAllComponent();
        // ClearAllComponent unloaded login once, and the following Update no longer reaches it.
        UIManager.Instance.Update();
        Assert.Equal(1, login.Unloads);
        Assert.Equal(1, login.Updates);
    }

    [Fact]
    public void GrayImageGraysOnlyItselfThoughItsMaterialIsShared()
    {
        PlayerLoop.Reset();
        // Both images are given the same material instance.
        Material shared = new Material(Shader.Find("UI/Gray"));
        GrayImage gray = new GameObject("gray").AddComponent<GrayImage>();
        GrayImage other = new GameObject("other").AddComponent<GrayImage>();
        gray.material = shared;
        other.material = shared;
        Assert.Equal(0f, gray.materialForRendering.GetFloat("_Gray"));

        // Only this image is expected to take the gray value, while the other keeps 0 from the
        // shared material.
        gray.ChangeGrayValue(1f);

        Assert.Equal(1f, gray.materialForRendering.GetFloat("_Gray"));
        Assert.Equal(0f, other.materialForRendering.GetFloat("_Gray"));
    }

    [Fact]
    public void ParticleScreenFitWithoutCompressionShrinksTheEffectUniformlyToFitTheScreen()
    {
        PlayerLoop.Reset();
        CanvasScaler scaler = new GameObject("canvas").AddComponent<CanvasScaler>();
        Summoner.ParticleScreenFit fit = new GameObject("fx").AddComponent<Summoner.ParticleScreenFit>();
        fit.gameObject.AddComponent<ParticleSystem>();
        fit.CanvasScaler = scaler;
        fit.AutoFit = true;
        fit.IsCompress = false;

        // The 1280x720 screen is narrower than 1280x540: fitted on height, 1280 / 1706.7 = 0.75.
        scaler.referenceResolution = new Vector2(1280f, 540f);
        // Init is called after each change of reference resolution, and each call is expected to
        // set the scale from scratch.
        fit.Init();
        Assert.Equal(0.75f, fit.transform.localScale.x, 4);
        Assert.Equal(0.75f, fit.transform.localScale.y, 4);

        // It is wider than 960x720: fitted on width, 720 / 960 = 0.75.
        scaler.referenceResolution = new Vector2(960f, 720f);
        fit.Init();
        Assert.Equal(0.75f, fit.transform.localScale.x, 4);
        Assert.Equal(0.75f, fit.transform.localScale.y, 4);
    }
}
