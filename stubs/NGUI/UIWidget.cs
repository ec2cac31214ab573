// Stand-in for the NGUI interface library's widgets: UIWidget (colour and alpha), UILabel,
// UISprite, UISlicedSprite and UIPanel. They keep their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public void MakePixelPerfect() { }
}

public class UISlicedSprite : UISprite { }

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
