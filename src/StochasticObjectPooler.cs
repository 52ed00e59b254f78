/*
 * Picks a prefab at random, weighted by each entry's probability, and returns an inactive pooled
 * instance of it, or instantiates a new one when none is free. Start gives each entry its index as
 * id and sums the weights, so it has to run before any request. Callers activate and place the
 * returned object themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class StochasticObjectPooler : MonoBehaviour {
    
    [System.Serializable]
    private struct StochasticPoolObject
    {

        [HideInInspector]
        public int id;
        public GameObject prefab;

        public float probability;
    }

    [SerializeField]
    private StochasticPoolObject[] objectsToPool;

    Dictionary<int, List<GameObject>> pooledObjects;

    float cumulativeProbability;

    void Start ()
    {
        
        pooledObjects = new Dictionary<int, List<GameObject>>();

        foreach(var l in pooledObjects.Values)
        {
            foreach(var i in l)
            {
                i.SetActive(false);
            }
        }

        cumulativeProbability = 0;

        for(var i = 0; i < objectsToPool.Length; i++)
        {
            objectsToPool[i].id = i;
            cumulativeProbability += objectsToPool[i].probability;
        }

    }

    public GameObject GetRandomPooledObject()
    {
        // Walks the running total until it reaches r: weights 1 and 3 give a total of 4, and r =
        // 2.5 passes the first entry (2.5 > 1) and stops at the second (2.5 ≤ 4).
        float r = Random.Range(0, cumulativeProbability);

        float currentAmount = 0;

        for (int i = 0; i < objectsToPool.Length; i++)
        {
            currentAmount += objectsToPool[i].probability;

            if (r > currentAmount)
            {
                continue;
            }

            return ProcessObjectByID(objectsToPool[i]);
        }
        return null;

    }

    GameObject ProcessObjectByID(StochasticPoolObject obj)
    {
        if(!pooledObjects.ContainsKey(obj.id))
        {
            var list = new List<GameObject>();
            var go = Instantiate(obj.prefab);

            list.Add(go);
            pooledObjects.Add(obj.id, list);

            return go;
        }
        else
        {
            var list = pooledObjects[obj.id];
            // An instance counts as free while it is inactive itself, so objects return to the
            // pool by being deactivated.
            var result = list.Find(a => !a.activeSelf);
            if(result == null)
            {
                var go = Instantiate(obj.prefab);
                list.Add(go);

                return go;
            } else
            {
                return result;
            }
        }
    }

}
