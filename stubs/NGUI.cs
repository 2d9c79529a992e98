// Stand-in for NGUI's widgets (UILabel, UISprite): they draw nothing; the host prints their text and sprite names.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
}
