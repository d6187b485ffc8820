/*
 * Animates the vOffset of the BlotsLineRenderer on this object through curve, then applies the
 * change with ManualUpdate.
 */
using UnityEngine;

[AddComponentMenu("SuperAnimators/ShapeOffsetter")]
public class ShapeOffsetAnimator : MonoBehaviour
{
	public AnimationCurve curve = AnimationCurve.Linear(0.0f , 0.0f , 1.0f , 1.0f);
	public float speed = 1.0f;

	private float _start = 0;

	public bool startFromEnable;

	private BlotsLineRenderer _lineRenderer;

	private int _skip = 0;
	private const int FrameSkip = 1;


	void OnEnable(){
		if(startFromEnable)
			_start = Time.timeSinceLevelLoad;
	}
	void Awake(){
		if(!_lineRenderer)
			_lineRenderer = GetComponent<BlotsLineRenderer>();
	}
	
	void Update () {
		// With FrameSkip 1, _skip goes 1, 2: the frame reaching 2 resets it and returns, so the
		// offset updates every other frame.
		_skip++;
		if(_skip > FrameSkip) {
			_skip = 0;
			return;
		}
		float t = (Time.timeSinceLevelLoad - _start) * speed;
		// The setter clamps the curve value to 0..1.
		_lineRenderer.vOffset = curve.Evaluate(t);
		_lineRenderer.ManualUpdate();
	}
}
