/*
 * Scrolls a strip of randomly chosen background slices to the left without end. Start lays out
 * numSlices children leftward from this object's position, one sliceWidth apart. Update shifts
 * them all by speed times delta time and, each time a full width has scrolled by, recycles the
 * leftmost slice into a fresh one at the right.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingBackground : MonoBehaviour {
   
    /********************************************************************************/

    public float sliceWidth = 1f;
    public int numSlices = 10;
    public GameObject[] slicePrefabs;
    public float speed = 1;

    private List<GameObject> slices;
    private float deltaSinceLastSpawn = 0;

    /********************************************************************************/

    void Start()
    {
        if (numSlices >0 &&slicePrefabs.Length > 0)
        {
            slices = new List<GameObject>();

            for (int i =0; i < numSlices; ++i)
            {
                GameObject slice = Instantiate(GetRandomSlicePrefab()) as GameObject;
                slice.transform.position = transform.position;
                slice.transform.parent = transform;
                // Slice i sits i widths left of the origin, so index 0 is rightmost and the last
                // index leftmost, the order the recycling relies on.
                slice.transform.position += new Vector3(i *-sliceWidth, 0,0);

                slices.Add(slice);
            }
        }
        
    }

    /********************************************************************************/

    void Update() {
        // slices stays null when there are no slices or no prefabs, and then the background does
        // nothing.
        if (slices == null)
            return;

        float delta = speed * Time.deltaTime;
        deltaSinceLastSpawn += delta;

        foreach (GameObject s in slices)
        {
            s.transform.position -= new Vector3(delta,0, 0f);
        }

        //recycle !
        if(deltaSinceLastSpawn >= sliceWidth){
            // The last slice is the leftmost, and the new one goes to index 0 on the right, one
            // width beside the old first slice, so the overshoot of this frame is kept.
            GameObject s = slices[slices.Count -1];
            slices.RemoveAt(slices.Count-1);

            Destroy(s);

            GameObject slice = Instantiate(GetRandomSlicePrefab()) as GameObject;
            // At most one slice is recycled per frame. With sliceWidth 1 and 1.2 accumulated, the
            // new slice goes 0.2 left of the origin and 0.2 carries over.
            slice.transform.position = transform.position - new Vector3(deltaSinceLastSpawn - sliceWidth, 0, 0);
            slice.transform.parent = transform;

            slices.Insert(0,slice);

            deltaSinceLastSpawn -= sliceWidth;
        }
    }

    GameObject GetRandomSlicePrefab()
    {
        if(slicePrefabs.Length>0)
        {
            return (slicePrefabs[Random.Range(0, slicePrefabs.Length)]);
        }else{
            return null;
        }
    }
}
