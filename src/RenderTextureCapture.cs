/*
 * Captures the rendered scene once into a background quad that persists across scene loads. In
 * Start, if a quad already exists for the current level, the component disables itself. Otherwise
 * it destroys the quad left from another level, then instantiates and tags a new one. After the
 * first render, OnPostRender sizes the quad to the UI, sets the screen capture as its texture and
 * destroys FinalBackground. It then shows the quad and disables itself so the capture runs only
 * once.
 */
using UnityEngine;

public class RenderTextureCapture : MonoBehaviour
{


	public GameObject QuadInstance;

	private GameObject _quad;
	private GameObject _background;

	private void OnPostRender()
	{
		Vector3 quadLocalScale = _quad.transform.localScale;
		UIManager ui = GetComponent<UIManager>();
		Vector2 uiSize = ui.upperRight - ui.lowerLeft;
		quadLocalScale.x = uiSize.x;
		quadLocalScale.y = uiSize.y;
		_quad.transform.localScale = quadLocalScale;
		_quad.renderer.material.mainTexture = RenderTextureFree.Capture();

		transform.position = new Vector3(0,0,-10);
		Destroy(_background);
		_quad.renderer.enabled = true;
		this.enabled = false;
	}

	void Start()
	{
		BackgroundQuad backgroundQuad = GameObject.FindObjectOfType<BackgroundQuad> ();
		if (backgroundQuad)
		{
			if (backgroundQuad.LevelName == Application.loadedLevel)
			{
				this.enabled = false;
				return;
			}
			else
			{
				Destroy(backgroundQuad.gameObject);
			}
		}
		Object quadObject = Resources.Load("BackgroundQuad");
		// This object sits at z=4 during the capture frame; OnPostRender moves it back to z=-10.
		this.transform.position = new Vector3(0,0,4);
		_background = GameObject.Find ("FinalBackground");
		_quad = (GameObject)Instantiate(quadObject,Vector3.zero,Quaternion.identity);
		_quad.name = "QuadBackground " + Application.loadedLevelName;
		_quad.GetComponent<BackgroundQuad>().LevelName = Application.loadedLevel;
		DontDestroyOnLoad (_quad);
	}
}
