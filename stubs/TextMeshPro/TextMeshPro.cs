// Stand-in for TextMesh Pro (TMPro): holds what the text would draw. Bounds are worked out from the
// text with a fixed glyph size, since nothing is laid out on a screen here.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		public Color faceColor = Color.white;
		public float fontSize = 36;
		public float fontSizeMin = 18;
		public float lineSpacing;
		public int maxVisibleCharacters = 99999;

		public Bounds bounds
		{
			get
			{
				string[] lines = text.Split('\n');
				int longest = 0;
				foreach (string line in lines)
				{
					longest = Mathf.Max(longest, line.Length);
				}
				float lineHeight = fontSize * (1 + lineSpacing / 100f);
				return new Bounds(transform.position, new Vector3(longest * fontSize * 0.5f, lines.Length * lineHeight, 0));
			}
		}
	}
}
