/*
 * Shakes GameObjects around their starting position. One ShakeObject must exist in the scene: its
 * Update advances every Shake in the static activeShakes list each frame, while the static
 * AddEffect starts a shake or restarts the one already running on that object. Each Shake picks a
 * new random target every 0.03 seconds, at a distance from the rest position that fades linearly
 * from the start to the end intensity, and it can counter-move direct children so they stay where
 * they are. When its time runs out, the Shake restores the position and removes itself from the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShakeObject : MonoBehaviour
{
    private static ShakeObject self;

    #region Singleton

    private void Start()
    {
        // A second instance removes only its own component and leaves the first one in charge.
        if (self != null)
        {
            Debug.LogWarning("ATTENTION: Trying to generate second instance of Singleton " + GetType().ToString());
            Destroy(this);
            return;
        }
        self = this; 
    }


    #endregion

    private void Update()
    {
        // Iterates a copy because a finishing Shake removes itself from activeShakes in Stop,
        // which would break enumeration of the live list.
        foreach (Shake s in activeShakes.ToArray())
        {
            s.Update();
        }
    }

    /////////////////////////////////////////////////
    //////////////////Shakey Stuff Below ////////////
    /////////////////////////////////////////////////
    public static List<Shake> activeShakes = new List<Shake>(); 

    public static void AddEffect(GameObject obj, float duration, float startIntensity, float endIntensity, Vector3 intensityModifier, bool ignoreChildren)
    {
        if (obj == null)
            return;

        //
        // Check Effect not currently active
        //
        foreach (Shake s in activeShakes)
        {
            // Matching the object only restarts the timer with the old duration; the new duration,
            // intensities and modifier are ignored.
            if (s.obj == obj)
            {
                s.Reset();
                return;
            }
        }

        //
        // Create new Effect and add to list
        //
        Shake newEffect = new Shake(obj, duration, startIntensity, endIntensity, intensityModifier, ignoreChildren);
        activeShakes.Add(newEffect);
    }

    public class Shake
    {
        const float stepDuration = 0.03f;

        public bool isActive;
        public GameObject obj;
        Vector3 restPosition;
        Vector3 intensityModifier;
        bool ignoreChildren;
        List<Transform> children;

        Vector3 nextTargetPoint;
        Vector3 lastTargetPoint;
        float nextTargetStartTime;
        float nextTargetEndTime;

        float startTime;
        float endTime;
        float startIntensity;
        float endIntensity;

        public Shake(GameObject obj, float duration, float startIntensity, float endIntensity, Vector3 intensityModifier, bool ignoreChildren)
        {
            startTime = Time.time;
            endTime = startTime + duration;

            this.startIntensity = startIntensity;
            this.endIntensity = endIntensity;

            this.obj = obj;
            // Every target is offset from the rest position, and Stop puts the object back here.
            this.restPosition = obj.transform.position;

            this.intensityModifier = intensityModifier;

            this.ignoreChildren = ignoreChildren;
            // Direct children are collected once, here; their own children move with them. Children
            // added later are not counter-moved.
            if (ignoreChildren)
            {
                children = new List<Transform>();
                foreach (Transform t in obj.transform)
                    children.Add(t);
            }

            isActive = true;
        }

        private void Stop()
        {
            // Undoes the total counter-movement given to the children, which equals how far the
            // parent has moved from rest, before the parent snaps back.
            if (ignoreChildren)
            {
                foreach (Transform child in children)
                    child.position += obj.transform.position - restPosition;
            }
            obj.transform.position = restPosition;
            obj = null;
            activeShakes.Remove(this);
            isActive = false;
        }

        public void Update()
        {
            if (!isActive)
                return;

            //
            // Calculate current % of completeness
            //
            float timePercentage = (Time.time - startTime) / (endTime - startTime);
            if (timePercentage > 1)
            {
                Stop();
                return;
            }

            // nextTargetEndTime starts at 0, so the first Update always picks a target; the object
            // doesn't move on the frames that pick one.
            if (Time.time > nextTargetEndTime)
            {
                //
                // Set next target
                //
                lastTargetPoint = obj.transform.position;
                nextTargetPoint = GetTargetPoint(timePercentage);
                nextTargetStartTime = Time.time;
                nextTargetEndTime = Time.time + stepDuration;
            }
            else
            {
                //
                // Continue moving to target
                //
                float stepPercentage = (Time.time - nextTargetStartTime) / (nextTargetEndTime - nextTargetStartTime);
                Vector3 oldPosition = obj.transform.position;
                // Example: 0.015 s into a 0.03 s step gives 0.5, halfway between the last and the
                // next target.
                obj.transform.position = Vector3.Lerp(lastTargetPoint, nextTargetPoint, stepPercentage);

                //
                // Move Children
                //
                if (ignoreChildren)
                {
                    foreach (Transform child in children)
                    {
                        // Children move by the opposite of the parent's step, so their world
                        // positions stay fixed.
                        child.position += oldPosition - obj.transform.position;
                    }
                }
            }
        }

        public void Reset()
        {
            // Only the timer restarts; the current target and the rest position are kept.
            float curDuration = endTime - startTime;
            startTime = Time.time;
            endTime = startTime + curDuration;
        }

        private Vector3 GetTargetPoint(float timePercentage)
        {
            // With start 1 and end 0, a shake that is 25% done gets intensity 0.75.
            float curIntensity = (1 - timePercentage) * (startIntensity - endIntensity) + endIntensity;
            // Normalizing makes the offset length equal the intensity; intensityModifier only
            // biases the direction, and a zero component keeps that axis still.
            Vector3 shakeVector = new Vector3(UnityEngine.Random.Range(-1f, 1f) * intensityModifier.x, UnityEngine.Random.Range(-1f, 1f) * intensityModifier.y, UnityEngine.Random.Range(-1f, 1f) * intensityModifier.z).normalized;

            return restPosition + curIntensity * shakeVector;
        }
    }
}
