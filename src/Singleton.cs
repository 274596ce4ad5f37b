/*
 * Gives scripts the one live instance of T in the loaded scene. The instance is looked up on each
 * call rather than kept, so a newly loaded scene is found instead of a destroyed one.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            return FindObjectOfType<T>();
        }
    }
}
