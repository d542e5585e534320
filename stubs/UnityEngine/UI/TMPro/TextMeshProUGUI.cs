// Stand-in for the Unity engine: TextMeshPro's TMPro.TextMeshProUGUI (UI text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
