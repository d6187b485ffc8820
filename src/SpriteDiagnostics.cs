/*
 * Draws a translucent box over every sprite renderer's screen bounds, in edit mode as well as
 * play. The renderer list is refreshed about every 30 GUI calls. OnGUI projects each sprite's
 * bounds to screen space through the main camera and passes the rectangle and a colour to the
 * static GUIDrawRect. GUIDrawRect tints a shared 1x1 texture and uses it as the background of a
 * box.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteDiagnostics : MonoBehaviour 
{
	/// <summary>
	/// The texture and style are created once and reused. The pixel is rewritten and applied on
	/// every call, so each box can have its own colour.
	/// </summary>
	public static void GUIDrawRect( Rect position, Color color, float ang)
	{
		if( _staticRectTexture == null )
		{
			_staticRectTexture = new Texture2D( 1, 1 );
		}
		
		if( _staticRectStyle == null )
		{
			_staticRectStyle = new GUIStyle();
		}
		
		_staticRectTexture.SetPixel( 0, 0, color );
		_staticRectTexture.Apply();
		
		_staticRectStyle.normal.background = _staticRectTexture;
		
		GUI.Box(position, GUIContent.none, _staticRectStyle );        
	}

	
	private void GUIDrawRect (Vector3 s, Vector3 r, Vector3 p, Color color)
	{
		Debug.DrawLine(s, r);
		Debug.DrawLine(r, p);
	}
	
	private void OnGUI()
	{
		// OnGUI can run several times per frame, so 30 calls is not 30 frames. Until the first
		// refresh on the 31st call, sprites is null and nothing is drawn.
		skip ++;
		if(skip > 30)
		{
			skip = 0;
			sprites = (SpriteRenderer[])FindObjectsOfType(typeof(SpriteRenderer));
		}
		if(sprites == null) return;
		foreach (SpriteRenderer sprite in sprites)
		{
			
			Sprite spr = sprite.sprite;
			Transform tr = sprite.transform;
			
			if(spr)
			{

				float rate = 0.4f;
				// rate is fixed at 0.4, so with the defaults 0.1 and 0.9 the blend is (0.4 - 0.1)
				// / 0.8 = 0.375 of the way from good to bad.
				var col = Color.Lerp(good, bad, Mathf.Clamp01((rate - LowestRate)/(HighestRate - LowestRate)));
				var bounds = spr.bounds;
				Vector3 p = tr.TransformPoint((bounds.min));
				Vector3 k = tr.TransformPoint((bounds.max));
				Vector3 m = tr.TransformPoint(new Vector3(bounds.min.x,bounds.max.y));

				Vector3 p1 = Camera.main.WorldToScreenPoint(p);
				Vector3 p2 = Camera.main.WorldToScreenPoint(k);
				Vector3 p3 = Camera.main.WorldToScreenPoint(m);


				// Screen y points up but GUI y points down, so y is flipped: the top is max's y and the
				// height p2.y - p1.y is positive when max sits above min on screen.
				GUIDrawRect(new Rect(p1.x,Screen.height - p2.y,p2.x - p1.x,p2.y-p1.y), col, Vector3.Angle(p2-p3, Vector3.right));
				Debug.Log(spr);
			}
		}
		return;
		
		
		
	}
	
	static private Texture2D	_staticRectTexture;
	static private GUIStyle		_staticRectStyle;
	
	private int skip = 0;
	private SpriteRenderer[] sprites;
	[Range(0f,1f)] public float LowestRate = 0.1f;
	[Range(0f,1f)] public float HighestRate = 0.9f;

	public Color bad = new Color(1,0,0,0.2f);
	public Color good = new Color(0,1,0,0.02f);

}
