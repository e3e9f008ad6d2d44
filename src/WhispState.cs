/// <summary>
/// The states of a wisp's shooting cycle in WhispShooting.
/// </summary>
enum WhispState
{
    tracking,
    lockOn,
    cooldown
}
