/*
 * GetInstance creates a cached instance on its first call and returns that same one afterwards;
 * the other methods do nothing beyond Init returning true.
 */
using UnityEngine;

class ws_game_UIRoot {
	static ws_game_UIRoot m_Instance = null;

	public static ws_game_UIRoot GetInstance()
	{
		if(m_Instance == null)
			m_Instance = new ws_game_UIRoot();

		return m_Instance;
	}
	public ws_game_UIRoot()
	{
	}

	~ws_game_UIRoot()
	{
	}

	public bool Init()
	{
		// Init always returns true, so no caller sees initialization fail.
		return true;
	}


	public void BattleUIInit()
	{
	}

	public void Update()
	{
	}

	public void BattleUIUpdate()
	{
	}

	void LoadUIInit()
	{
	}

	public void QuitBattleUI()
	{
	}
}
