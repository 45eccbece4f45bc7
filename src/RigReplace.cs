/*
 * Shows one of eight sprite rigs, chosen each frame from an externally set Velocity: a moving rig
 * for the dominant direction, or, when Velocity is zero, a static rig facing the last movement.
 * Enable switches off the SpriteRenderer and SpriteSkin of all eight before switching on the
 * chosen rig's pair. DisableAll hides every rig and makes the next Update skip once.
 */
using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;

public class RigReplace : MonoBehaviour
{

    /// <summary>
    /// This class only reads it, so whatever sets it drives the rig choice.
    /// </summary>
    public Vector3 Velocity;
    public GameObject Left, Right, Up, Down;
    public GameObject LeftStatic, RightStatic, UpStatic, DownStatic;

    /// <summary>
    /// Last nonzero Velocity, updated only on moving frames, so the static rig keeps facing that
    /// way.
    /// </summary>
    Vector3 lastVel;

    /// <summary>
    /// Set by DisableAll; the next Update clears it and returns without picking a rig, so
    /// everything stays hidden until the frame after.
    /// </summary>
    public bool Disable;

    void OnEnable()
    {
        Enable(DownStatic);
    }

    void Update()
    {

        if (Disable)
        {
            Disable = false;
            return;
        }

        if (Velocity == Vector3.zero)
        {

            // All four checks can fire, and a later Enable replaces an earlier one, so a nonzero z
            // wins: lastVel (1,0,-1) ends on UpStatic. A zero lastVel, as before any movement,
            // changes nothing and leaves DownStatic from OnEnable.
            if (lastVel.x > 0)
            {
                Enable(RightStatic);
            }
            if (lastVel.x < 0)
            {
                Enable(LeftStatic);
            }
            if (lastVel.z > 0)
            {
                Enable(DownStatic);
            }
            if (lastVel.z < 0)
            {
                Enable(UpStatic);
            }


            return;
        }

        // Ties go to the z branch; Velocity (2,0,-3) has |2| < |3|, so z < 0 picks Up.
        if (Mathf.Abs(Velocity.x) > Mathf.Abs(Velocity.z))
        {
            if (Velocity.x >= 0)
            {
                Enable(Right);
            }
            if (Velocity.x < 0)
            {
                Enable(Left);
            }
        }
        else
        {
            if (Velocity.z >= 0)
            {
                Enable(Down);
            }
            if (Velocity.z < 0)
            {
                Enable(Up);
            }
        }


        lastVel = Velocity;
    }

    /// <summary>
    /// Every one of the eight rigs needs a SpriteRenderer and a SpriteSkin somewhere in its
    /// children, and so does the rig passed in.
    /// </summary>
    public void Enable(GameObject rig)
    {
        Left.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Right.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Up.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Down.GetComponentInChildren<SpriteRenderer>().enabled = false;
        LeftStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        RightStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        UpStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        DownStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;

        Left.GetComponentInChildren<SpriteSkin>().enabled = false;
        Right.GetComponentInChildren<SpriteSkin>().enabled = false;
        Up.GetComponentInChildren<SpriteSkin>().enabled = false;
        Down.GetComponentInChildren<SpriteSkin>().enabled = false;
        LeftStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        RightStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        UpStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        DownStatic.GetComponentInChildren<SpriteSkin>().enabled = false;

        rig.GetComponentInChildren<SpriteRenderer>().enabled = true;
        rig.GetComponentInChildren<SpriteSkin>().enabled = true;
    }

    public void DisableAll()
    {
        Left.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Right.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Up.GetComponentInChildren<SpriteRenderer>().enabled = false;
        Down.GetComponentInChildren<SpriteRenderer>().enabled = false;
        LeftStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        RightStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        UpStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;
        DownStatic.GetComponentInChildren<SpriteRenderer>().enabled = false;

        Left.GetComponentInChildren<SpriteSkin>().enabled = false;
        Right.GetComponentInChildren<SpriteSkin>().enabled = false;
        Up.GetComponentInChildren<SpriteSkin>().enabled = false;
        Down.GetComponentInChildren<SpriteSkin>().enabled = false;
        LeftStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        RightStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        UpStatic.GetComponentInChildren<SpriteSkin>().enabled = false;
        DownStatic.GetComponentInChildren<SpriteSkin>().enabled = false;

        Disable = true;
    }

}
