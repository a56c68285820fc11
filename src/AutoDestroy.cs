/*
 * Destroys its own GameObject once the serialized number of seconds has passed after Start, using
 * a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    [SerializeField] private float seconds;

    private void Start()
    {
        StartCoroutine(DoDestroy());
    }

    IEnumerator DoDestroy()
    {
        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }
}
