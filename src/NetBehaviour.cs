namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Base of the scripts that talk to the servers. Its Send methods (NetBehaviour.Send.cs) hand
    /// each request to that server's handler, which calls back with the response.
    /// </summary>
    public partial class NetBehaviour : MonoBehaviour
    {
    }
}
