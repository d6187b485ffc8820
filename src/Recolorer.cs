/*
 * A one-shot trigger that fires when any particle collider first overlaps its circle. It recolors
 * every blot in the game controller's list to its own color, plays a sound and runs a splash
 * animation. The color setter tints the indicator and sets the splash to that color at zero alpha,
 * which the wave later reveals at half alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Recolorer : MonoBehaviour {
    public float radius = 1;

    public AudioClip pusml;
    public float period;
    public float max_rad;
    public GameObject splash;
    public GameObject indicator;
    public GameObject bg;

    private float scaledRadius {
        get { return radius * Mathf.Max(gameObject.transform.localScale.x, gameObject.transform.localScale.y); }
    }

    private bool shot = true;

    [HideInInspector][SerializeField]
    private LogicColor _color = LogicColor.White;

    public LogicColor color {
        get { return _color; }
        set {
            if (value != _color) {
                _color = value;
                UpdateShape();
            }
        }
    }

    void FixedUpdate() {
        if(shot) {
            Collider2D coll= Physics2D.OverlapCircle(gameObject.transform.position, scaledRadius, Utils.GetAllParticlesLayerMask());
            if(coll != null){
                // shot is cleared in the same step, so the wave and sound happen only once even
                // though the coroutine runs across many frames.
                StartCoroutine(ColorWave());
                audio.PlayOneShot(pusml);
                shot = false;
            }
        }
    }

    IEnumerator ColorWave() {
        foreach(BlotLogic blot in AbstractGameController.Instance.blots)
            blot.color = color;
        indicator.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        SpriteRenderer s = splash.GetComponent<SpriteRenderer>();
        float fstp = 0.01f;
        bg.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.2f);
        Color c = s.color;
        c.a = 0.5f;
        s.color = c;
        // About 100 steps of 0.01 grow the splash scale linearly toward 1.5 times max_rad. Each
        // step waits period/100 seconds, so the whole expansion takes roughly period seconds
        // before the splash is hidden.
        for(float f = 0; f < 1; f+= fstp) {
            float sc = max_rad * f * 1.5f;
            splash.transform.localScale = new Vector3(sc, sc, 1);
            
            yield return new WaitForSeconds(period/100f);
        }
        s.color = new Color(0, 0, 0, 0);
    }
	
	private void UpdateShape() {
		Color colorShape = LogicColorUtils.ColorToShapeColor(color);
		indicator.GetComponent<SpriteRenderer>().color = colorShape;
		colorShape.a = 0;
		splash.GetComponent<SpriteRenderer>().color = colorShape;
	}
	
	public virtual void OnDrawGizmos() {
		Utils.DrawCircleGizmo(transform, Color.white, scaledRadius);
	}
}
