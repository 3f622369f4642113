/*
 * In Start, sets renderQueue on the material of every Renderer under this object, inactive ones
 * included, to the renderQueue field.
 */
using UnityEngine;
public class RenderQueue : MonoBehaviour
{
    public int renderQueue = 1000;

    void Start()
    {
        Renderer[] renders = transform.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer ren in renders)
        {
            if (ren.GetComponent<Renderer>().material != null)
            {
                ren.GetComponent<Renderer>().material.renderQueue = renderQueue;
            }
        }
    }
}
