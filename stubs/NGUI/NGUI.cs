// Stand-in for the NGUI UI package: plain data components.
using UnityEngine;

/// <summary>
/// Setting text, color or fontSize here only stores the value and draws nothing, unlike NGUI's
/// UILabel, which redraws the label.
/// </summary>
public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public int fontSize = 20;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
	public string text { get { return value; } set { this.value = value; } }
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIScrollBar : UISlider
{
}

/// <summary>
/// Setting value here calls no change callbacks, unlike NGUI's UIToggle, which notifies its
/// onChange listeners.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIColorPicker : MonoBehaviour
{
	public Color value = Color.white;
}
