using UnityEngine;

public class CuteBox : MonoBehaviour 
{
	public float boxx;
	public float boxy;
	private Vector3 orig_pos;
	private int t = 10;
	// Use this for initialization
	void Start () 
	{
		orig_pos = transform.parent.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void DoStep()
	{
		Transform tr = transform.parent.transform;
		tr.position = new Vector3(tr.position.x+boxx, tr.position.y+boxy);
		if (t-- == 0)
		{
			t=10;
			tr.position = orig_pos;
		}
	}
}
