/*
 * Holds a tutorial flag and morale in static fields, which outlive scene loads.
 */
using UnityEngine;

public class Statics
{
    public static bool EnableTutorials = true;
    public static float Morale;
}
