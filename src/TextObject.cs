using UnityEngine.UI;

// A text captured at start with its font size to width ratio, for rescaling.
public class TextObject
{
	public Text textComponent;
	public float fontAspect;
}
