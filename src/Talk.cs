/*
 * Declares a Unity component that has no members.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
  
public class Talk : MonoBehaviour
{
} // Talk
