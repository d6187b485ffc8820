/*
 * A gravity point that pulls only blots of its own color, or every blot when its color is Black.
 * Setting its color tints the Dot sprite and gives both circle sprites that color at zero alpha.
 */
using UnityEngine;

public class ColoredGravityPoint : GravityPointLogic {
	[HideInInspector][SerializeField]
	private LogicColor _color = LogicColor.Red;
	public LogicColor color{
		get {return _color;}
		set{
			_color = value;
			UpdateTexture();
		}
	}
	public void UpdateTexture() {
		Color colorDot = LogicColorUtils.ColorToShapeColor(_color);
		transform.FindChild("Dot").GetComponent<SpriteRenderer>().color = colorDot;
		colorDot.a = 0;
		transform.FindChild("Circle1").GetComponent<SpriteRenderer>().color = colorDot;
		transform.FindChild("Circle2").GetComponent<SpriteRenderer>().color = colorDot;
	}
    public override Vector2 GravitationalInfluence(BlotLogic blot) {
		// A color mismatch returns zero, so the base distance bands apply only to matching blots,
		// or to any blot when the point is Black.
		if(blot.color == color || color == LogicColor.Black) return base.GravitationalInfluence(blot);
		return Vector2.zero;
	}
	public override void OnDrawGizmos() {
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToParticleColor(color), gravityRadius);
		Utils.DrawCircleGizmo(transform, LogicColorUtils.ColorToParticleColor(color), nearRadius);
	}
    public override void Awake() {
        base.Awake();
		UpdateTexture();
    }
}
