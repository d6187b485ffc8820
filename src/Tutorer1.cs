/*
 * A tutorial button that registers with TouchDispatcher on Awake. When pressed, it deactivates
 * every listed hint object and then destroys its own game object.
 */
using UnityEngine;

public class Tutorer1 : Button
{

    public GameObject[] deactivate;

    public override void Awake()
    {
        TouchDispatcher.Instance.addTargetedDelegate(this, 50, false);
    }
    protected override void OnButtonDown()
    {
        DisableTargets();
    }
    public void DisableTargets()
    {
        foreach (GameObject go in deactivate)
        {
            go.SetActive(false);
        }
        Destroy(gameObject);
    }
}
