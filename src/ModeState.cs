/// <summary>
/// Four modes with implicit values: Logo 0, Menu 1, Battle 2, Credit 3.
/// </summary>
public enum ModeState
{
    Logo,
    Menu,
    Battle,
    Credit
}
