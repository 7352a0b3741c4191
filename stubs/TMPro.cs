// Stand-in for the TextMeshPro package: the UI text component the scripts write to.
namespace TMPro {
    public class TextMeshProUGUI : UnityEngine.Behaviour {
        public string text;
    }
}
