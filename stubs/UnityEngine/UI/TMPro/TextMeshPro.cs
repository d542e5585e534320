// Stand-in for the Unity engine: TextMeshPro's TMPro.TextMeshPro (world-space text).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
