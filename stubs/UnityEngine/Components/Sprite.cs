// Plain stand-in for UnityEngine.Sprite (not the real engine): an art asset with a name and bounds.
// Made with `new Sprite()` then `.name = ...` (Resources placeholders, host assets).
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Size in world units around the pivot; host-side setter (default zero).</summary>
        public Bounds bounds { get; set; }
    }
}
