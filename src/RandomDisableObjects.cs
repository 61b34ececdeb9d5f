/*
 * Each time it is enabled, it turns off up to maxDisabledCount objects chosen at random from
 * objects and turns all the others on. A working list is filled and drawn from without repeats,
 * then emptied.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomDisableObjects : MonoBehaviour
{
    public GameObject[] objects;
    public int maxDisabledCount;

    List<GameObject> list = new List<GameObject>();

    private void OnEnable()
    {
        RandomDisable();
    }

    private void RandomDisable()
    {
        // With a count of zero or less, every object keeps its current active state, and none are
        // switched on.
        if (maxDisabledCount <= 0)
        {
            return;
        }

        list.Clear();
        list.AddRange(objects);

        // The loop also stops when the list runs out. For example, with 5 objects and a max of 2,
        // two random objects go off and three come on. With a max of 9, all five go off.
        for (int i = 0; i < maxDisabledCount && list.Count > 0; i++)
        {
            GameObject obj = list[Random.Range(0, list.Count)];
            obj.SetActive(false);
            list.Remove(obj);
        }

        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = list[i];
            obj.SetActive(true);
        }

        // The list is emptied so that it holds no references between enables.
        list.Clear();
    }

}
