/*
 * Lets callers switch the shared static tutorial flag on or off.
 */
using UnityEngine;

public class TutorialToggle : MonoBehaviour
{
    public void Set(bool value)
    {
        Statics.EnableTutorials = value;
    }
}
