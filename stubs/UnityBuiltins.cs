// A stand-in for the Unity engine's UnityScript built-ins: only what the game's scripts call.
namespace UnityScript.Lang;

public static class UnityBuiltins
{
    public static float parseFloat(int value) => value;
}
