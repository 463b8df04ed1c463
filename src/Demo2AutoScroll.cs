/*
 * Shows the descendants of this object one at a time in an endless loop, for equal time slices.
 */
using UnityEngine;
using System.Collections;


public class Demo2AutoScroll : MonoBehaviour
{

    Transform[] children;

    public float totalTime;

    public GameObject sceneDescription;

    void Start()
    {
        sceneDescription.SetActive(false);
        Camera.main.fieldOfView = 60;
        // GetComponentsInChildren includes this object's own Transform. The loops therefore skip
        // it by comparing GameObjects.
        children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].gameObject != gameObject)
            {
                children[i].gameObject.SetActive(false);
                children[i].localPosition = Vector3.zero;
            }
        }
        // The root entry counts in the divisor, so 10 seconds over 4 items plus the root gives 2
        // seconds each.
        totalTime /= children.Length;
        StartCoroutine(ScrollElements());
    }

    IEnumerator ScrollElements()
    {
        int index = 0;
        while (true)
        {
            if (children[index].gameObject == gameObject)
            {
                index = ((index + 1) % children.Length);
            }
            else
            {
                children[index].gameObject.SetActive(true);

                yield return new WaitForSeconds(totalTime);

                children[index].gameObject.SetActive(false);

                index = ((index + 1) % children.Length);
            }
        }
    }

}
