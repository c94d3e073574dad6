/*
 * Unity component storing a depth, two integer fields and a label object.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public float depth;
    public int x;
    public int z;
    public GameObject label;

    void Start()
    {
    }

    void Update()
    {
    }
}
