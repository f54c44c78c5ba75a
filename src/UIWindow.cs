/*
 * Pairs a name with a GameObject instance in a plain data class.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindow
{
    public string name;
    public GameObject instance;
}
