/*
 * Cycles through spritesList with a shader fade. For each sprite it raises the material's _Phase
 * from 0 to 1, swaps in the sprite, then lowers _Phase back to 0. It pauses 0.4 seconds after each
 * full pass.
 */
using UnityEngine;
using System.Collections;

public class ManualAnimator : MonoBehaviour {
    public Sprite[] spritesList;

    void Start () {
        this.renderer.material.SetFloat("_Phase", 0f);
        StartCoroutine(InfiniteChange());
    }

    IEnumerator InfiniteChange()
    {
        float fstp = 1f/16;
        while (true)
        {
            foreach (var sprite in spritesList)
            {
                // Because 1/16 is exact in binary, f lands exactly on 1 and 0, so each half runs
                // 17 steps. Each step waits 1/160 s but resumes at most once per frame.
                for (float f = 0; f <= 1f; f += fstp)
                {
                    renderer.material.SetFloat("_Phase", f);
                     yield return new WaitForSeconds(1f/160);
                }
                (renderer as SpriteRenderer).sprite = sprite;
                for (float f = 1f; f >= 0f; f -= fstp)
                {
                    renderer.material.SetFloat("_Phase", f);
                    yield return new WaitForSeconds(1f/160);
                }
            }
            yield return new WaitForSeconds(0.4f);
        }
    }
}
