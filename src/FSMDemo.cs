/*
 * Drives a four-screen IMGUI demo (logo, menu, battle, credit) with a finite state machine.
 * BuildFSM attaches enter, update and exit callbacks to each state, Start builds the machine and
 * enters Logo, and Update forwards each frame to it. Each enter callback subscribes that screen's
 * draw method to onGUIAction and each exit callback removes it, so OnGUI draws only the current
 * screen. Buttons in the draw methods call ChangeState, which runs the old state's exit before the
 * new state's enter.
 */
using System;
using UnityEngine;
using Summoner;

/// <summary>
/// OnEnter
/// OnUpdate
/// OnExit
/// </summary>
public class FSMDemo : MonoBehaviour
{
	/// <summary>
	/// Built in BuildFSM and null until Start runs, so the calls made from Update and
	/// OnApplicationQuit rely on Start having run first.
	/// </summary>
	FsmLitFactory<ModeState> _modeState;
    /// <summary>
    /// Battle click counter, cleared in OnEndBattle so every battle starts from zero.
    /// </summary>
    private int _score;

    private void BuildFSM()
    {
        _modeState = new FsmLitFactory<ModeState>();
        // The indexer returns the state object the factory already created for this enum value, so
        // these assignments only set callbacks and add no states.
        _modeState[ModeState.Logo].onEnterAction = OnEnterLogo;
        _modeState[ModeState.Logo].onUpdateAction = OnUpdateLogo;
        _modeState[ModeState.Logo].onExitAction = OnEndLogo;

        _modeState[ModeState.Menu].onEnterAction = OnEnterMenu;
        _modeState[ModeState.Menu].onUpdateAction = OnUpdateMenu;
        _modeState[ModeState.Menu].onExitAction = OnEndMenu;

        _modeState[ModeState.Battle].onEnterAction = OnEnterBattle;
        _modeState[ModeState.Battle].onUpdateAction = OnUpdateBattle;
        _modeState[ModeState.Battle].onExitAction = OnEndBattle;

        _modeState[ModeState.Credit].onEnterAction = OnEnterCredit;
        _modeState[ModeState.Credit].onUpdateAction = OnUpdateCredit;
        _modeState[ModeState.Credit].onExitAction = OnEndCredit;
    }

    #region Action
    private void OnEnterLogo()
    {
        onGUIAction += OnLogoUI;
    }
    private void OnUpdateLogo()
    {
    }
    private void OnEndLogo()
    {
        onGUIAction -= OnLogoUI;
    }

    private void OnEnterMenu()
    {
        onGUIAction += OnMenuUI;
    }
    private void OnUpdateMenu()
    {
    }
    private void OnEndMenu()
    {
        onGUIAction -= OnMenuUI;
    }

    private void OnEnterBattle()
    {
        onGUIAction += OnBattleUI;
    }
    private void OnUpdateBattle()
    {
    }
    private void OnEndBattle()
    {
        onGUIAction -= OnBattleUI;
        // Reset on exit rather than on enter, so the score is already zero by the time the menu
        // appears after Back.
        _score = 0;
    }

    private void OnEnterCredit()
    {
        onGUIAction += OnCreditUI;
    }
    private void OnUpdateCredit()
    {
    }
    private void OnEndCredit()
    {
        onGUIAction -= OnCreditUI;
    }
    #endregion


    #region GUI
    private void OnLogoUI()
    {
        // The rect is centred by subtracting half its size from half the screen size, e.g. a width
        // of 1920 gives x = 960 - 180 = 780 for the 360-wide box.
        if(GUI.Button(new Rect(Screen.width / 2 - 180, Screen.height / 2 - 120, 360, 120), "Welcome to the manually fsm test !"))
        {
            ChangeState(ModeState.Menu);
        }
    }

    private void OnMenuUI()
    {
        // Two 200×60 buttons offset ±45 from the centre leave a 30-pixel gap: the top spans h/2-75
        // to h/2-15 and the bottom spans h/2+15 to h/2+75.
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 30 - 45, 200, 60), "Start"))
        {
            ChangeState(ModeState.Battle);
        }
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 30 + 45, 200, 60), "Credit"))
        {
            ChangeState(ModeState.Credit);
        }
    }

    private void OnBattleUI()
    {
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 30, 200, 60), "Click to add score: " + _score))
        {
            _score += 1;
        }

        if (GUI.Button(new Rect(0, Screen.height - 60, 200, 60), "Back"))
        {
            ChangeState(ModeState.Menu);
        }
    }

    private void OnCreditUI()
    {
        GUI.Box(new Rect(Screen.width / 2 - 180, Screen.height / 2 - 120, 360, 120), "Artister : me\nDesigner : me\nProgrammer : me\nThank you for downloading this !");
        

        if (GUI.Button(new Rect(0, Screen.height - 60, 200, 60), "Back"))
        {
            ChangeState(ModeState.Menu);
        }
    }
    #endregion


    private void ChangeState(ModeState state)
    {
        _modeState.ChangeState(state);
    }

    // Use this for initialization
    void Start()
	{
        BuildFSM();

        // Start needs the states built by BuildFSM, and it invokes Logo's enter callback, which
        // subscribes the first screen.
        _modeState.Start(ModeState.Logo);     
	}

	// Update is called once per frame
	void Update()
	{
        _modeState.Update();        
	}

    private void OnApplicationQuit()
    {
        _modeState.End();
    }

    #region UI
    /// <summary>
    /// Holds at most the current screen's draw method, because every transition pairs an exit's -=
    /// with an enter's +=.
    /// </summary>
    private event Action onGUIAction;

	private void OnGUI()
	{
        // Null when no screen is subscribed, e.g. before Start or after End.
        if(onGUIAction != null)
        {
            onGUIAction();
        }		
	}
    #endregion
}
