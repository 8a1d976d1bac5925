/*
 * Awake stores each instance in the static Instance, so the last one to wake wins.
 */
using UnityEngine;

public class XbpTest : MonoBehaviour
{
    public static XbpTest Instance;
    public float power;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
