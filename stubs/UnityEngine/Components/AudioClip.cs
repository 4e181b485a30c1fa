// Plain stand-in for UnityEngine.AudioClip (not the real engine): a named sound asset with no data.
// Made with `new AudioClip()` then `.name = ...` (Resources placeholders, host assets).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
