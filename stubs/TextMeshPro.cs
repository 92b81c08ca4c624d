// Stand-in for TextMeshPro's UI text label (TMPro.TextMeshProUGUI): keeps its text and alpha, prints the text shown.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        private string shown;

        public float alpha { get; set; } = 1f;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Debug.Log($"{name} text: {value}");
            }
        }
    }
}
