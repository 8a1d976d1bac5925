/*
 * Pools ArrowHit objects, and InitialArrowHit must run first to create four inactive arrows under
 * the spawn transform. GetArrowHit reactivates the first inactive arrow or, when all are busy,
 * instantiates an unparented one at the origin and adds it to the pool. DestoryArrow recycles an
 * arrow, deactivates it and moves it back to the spawn point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.GameShootSun
{
    public class ShootSunFactory
    {
        public List<ArrowHit> arrowHits;
        public GameObject arrowPrefab;
        public Transform spawnTrans;

        public void InitialArrowHit(GameObject prefab, Transform spawn)
        {
            arrowPrefab = prefab;
            spawnTrans = spawn;
            arrowHits = new List<ArrowHit>();
            for (int i = 0; i < 4; i++)
            {
                GameObject temp = GameObject.Instantiate(prefab, spawnTrans.position, Quaternion.identity,spawnTrans);
                temp.SetActive(false);
                arrowHits.Add(temp.GetComponent<ArrowHit>());
            }
        }

        public ArrowHit GetArrowHit()
        {
            for (int i = 0; i < arrowHits.Count; i++)
            {
                // An inactive arrow counts as free.
                if (arrowHits[i].gameObject.activeSelf==false)
                {
                    arrowHits[i].gameObject.SetActive(true);
                    return arrowHits[i];
                }
            }

            GameObject temp = GameObject.Instantiate(arrowPrefab, Vector3.zero, Quaternion.identity);
            arrowHits.Add(temp.GetComponent<ArrowHit>());
            return temp.GetComponent<ArrowHit>();
        }

        public void DestoryArrow(GameObject obj)
        {
            // Recycled first so its flight state is cleared before it goes back into the pool.
            obj.GetComponent<ArrowHit>().RecycleArrow();
            obj.SetActive(false);
            obj.transform.position = spawnTrans.position;
        }
    }
}
