/*
 * On start, if the local clock is past Warden's ExpiresionTime, deactivates hideObjects and
 * activates ShowObjects; otherwise both lists stay as they are.
 */
using System;
using UnityEngine;

public class DemoBomb : MonoBehaviour
{

    public GameObject[] hideObjects;
    public GameObject[] ShowObjects;

    // Use this for initialization
    void Start()
    {
        // CompareTo is positive only when now is strictly later, so the exact expiry instant does
        // not count.
        if (DateTime.Now.CompareTo(Warden.Instance.ExpiresionTime) > 0)
        {
            foreach (var o in hideObjects)
            {
                o.SetActive(false);
            }
            foreach (var o in ShowObjects)
            {
                o.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
