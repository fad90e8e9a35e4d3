/// <summary>
/// Three small option enums with explicit values starting at 0.
/// </summary>
public enum HDRBloomMode
{
    Auto = 0,
    On = 1,
    Off = 2,
}

public enum LensflareStyle34
{
    Ghosting = 0,
    Anamorphic = 1,
    Combined = 2,
}

public enum TweakMode34
{
    Basic = 0,
    Complex = 1,
}
