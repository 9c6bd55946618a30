// Stand-in for Unity's UnityEngine.RuntimePlatform: the platforms the scripts test for.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WSAPlayerX86 = 18
    }
}
