namespace Creatures
{
    /// <summary>
    /// The story dialog box; ReStartGame destroys it with the network handlers.
    /// </summary>
    public class DialogPopup : MonoSingleton<DialogPopup>
    {
    }
}
