/// <summary>
/// Used in the file named WispStateMachine; the enum name is spelled WhispState.
/// </summary>
enum WhispState
{
    tracking,
    lockOn,
    cooldown
}
