/*
 * Moves the Back child's material to render queue 2500, between Unity's opaque and transparent
 * queues.
 */
using System;
using UnityEngine;

[Serializable]
public class RenderBackFirst : MonoBehaviour
{
    public virtual void Awake()
    {
        transform.FindChild("Back").renderer.material.renderQueue = 2500;
    }
}
