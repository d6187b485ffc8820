/*
 * Progress fill on the next-level button, drawn through the shared material's _Pos and _TintColor
 * properties. Each frame it compares the game controller's collected blot count with the last
 * value seen. On a change it restarts a coroutine that animates the fill from its current position
 * toward collected over required. Reaching the full ratio locks the fill, starts endless scale and
 * alpha pulses, and may play the completion sound. The material is reset on start and on destroy
 * because changes to a shared material affect every renderer that uses it.
 */
using System.Collections;
using UnityEngine;

public class NextButtonFill : MonoBehaviour 
{
    private int req;
    private int old_col;
    private bool full = false;
    private float currentPos;
    private int idPos;
    private int idTintColor;

    /// <summary>
    /// Tint stops blended by Utils.MultiLerp according to fill position; the last colour is also
    /// the base of the full-bar alpha pulse.
    /// </summary>
    public Color[] scale = new[]
    {
        new Color(1, 0, 0, 0.5f),
        new Color(1, 0.2f, 0, 0.5f),
        new Color(1, 0.5f, 0, 0.5f),
        new Color(1f / 3, 0.4392157f, 0.057377048f)
    };

    void Awake()
    {
        idPos = Shader.PropertyToID("_Pos");
        idTintColor = Shader.PropertyToID("_TintColor");
    }

    void ResetArrow()
    {
        renderer.sharedMaterial.SetFloat(idPos, 0);
        renderer.sharedMaterial.SetColor(idTintColor, scale[0]);
    }

	void Start () 
    {
        ResetArrow();

        req = GameController.Instance.blotRequired;
        old_col = GameController.Instance.blotCollected;
    }
	
	void Update ()
    {
        int col = GameController.Instance.blotCollected;
        // Once full, later changes in the count are ignored.
        if (col == old_col || full) return;

        old_col = col;

        // For example, 3 of 5 blots gives 0.6; any ratio at or above 1 animates to exactly 1.
        float pos = col / (float)req;

	    if (pos < 1)
	    {
	        // Stopping first keeps a single animation running, and the new one starts from
	        // currentPos, where the previous one stopped.
	        StopCoroutine("AnimateBar");
	        StartCoroutine("AnimateBar", pos);
	    }
	    else
	    {
            StopCoroutine("AnimateBar");
            StartCoroutine("AnimateBar", 1.0f);
            full = true;
	    }
	}

    void OnDestroy()
    {
        ResetArrow();
    }

    IEnumerator AnimateBar(float to)
    {
        float from = currentPos;

        float t = from;
        // Speed is the distance divided by one second, so each move takes about a second however
        // far it goes.
        float speed = (to - from) / 1;

        while (t <= to)
        {
            t += Time.deltaTime * speed;

            renderer.sharedMaterial.SetColor(idTintColor, Utils.MultiLerp(scale, t));

            renderer.sharedMaterial.SetFloat(idPos, t);
            currentPos = t;

            yield return new WaitForEndOfFrame();
        }

        // full is set before the last coroutine starts, so only the run to 1 starts the pulses.
        if (full)
        {
            StartCoroutine("AnimateScalePulse");
            StartCoroutine("AnimateFillPulse");

            // The completion sound is skipped when the game state is perfect.
            if (!GameController.Instance.state.IsPerfectState())
            {
                AudioSource.PlayClipAtPoint(SettingsManager.Instance.levelComplitionSound, Vector3.zero);
            }
        }
    }

    private IEnumerator AnimateScalePulse()
    {
        Transform pt = transform.parent.transform;

        while (true)
        {
            for (int j = 0; j < 2; ++j)
            {
                for (int i = 0; i <= 16; ++i)
                {
                    // Grows from 1 to 1.05 in 17 steps, then shrinks back; each beat runs twice,
                    // followed by a 0.3 second pause.
                    float sc = 1.0f + 0.05f * (i / 16.0f);
                    pt.localScale = new Vector3(sc, sc, 1);
                    yield return new WaitForSeconds(0.00125f);
                }

                yield return new WaitForSeconds(0.07f);
                 
                for (int i = 0; i <= 16; ++i)
                {
                    float sc = 1.05f + -0.05f * (i / 16.0f);
                    pt.localScale = new Vector3(sc, sc, 1);
                    yield return new WaitForSeconds(0.00125f);
                }

                yield return new WaitForSeconds(0.07f);
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    private IEnumerator AnimateFillPulse()
    {
        // Copy of the last tint colour whose alpha alone is animated from 0 to 1 and back, in 65
        // steps each way.
        var color = scale[scale.Length - 1];

        while (true)
        {
            for (int i = 0; i <= 64; ++i)
            {
                float fstp = i / 64.0f;
                color.a = fstp;
                renderer.sharedMaterial.SetColor(idTintColor, color);
                yield return new WaitForSeconds(0.0078125f);
            }

            for (int i = 0; i <= 64; ++i)
            {
                float fstp = i / 64.0f;
                color.a = 1 - fstp;
                renderer.sharedMaterial.SetColor(idTintColor, color);
                yield return new WaitForSeconds(0.0078125f);
            }
        }
    }
}
