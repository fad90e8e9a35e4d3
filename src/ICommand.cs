/// <summary>
/// A command with Excute and Exit plus delay, duration and constant-flag settings.
/// </summary>
public interface ICommand
{
    void Excute();

    float DelayTime { get; set; }

    float DurationTime { get; set; }

    bool IsConstant { get; set; }

    void Exit();
}
