/*
 * Spawns footprint markers, red for a wounded player and green otherwise, each with a lifetime.
 * FixedUpdate counts every lifetime down and destroys expired markers, and each Step starts a
 * shrink-and-fade tween in its last half second. NearestStep hands out footprint positions one at
 * a time by marking each returned step as ignored. CheckVisibility shows a sprite only when
 * GeomUtils reports it visible to the given player.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore.Data;
using GameCore.Tools;
using UnityEngine;

namespace GameCore.Prefabs
{
    public class Steps : MonoBehaviour
    {
        public GameObject step_green;
        public GameObject step_red;
        public Transform parent;

        private readonly List<Step> steps = new List<Step>();

        public void SetActive(bool active)
        {
            parent.gameObject.SetActive(active);
        }

        public void CreateStep(PlayerObject player, Point position, float rotation, bool wounded, bool flip)
        {
            GameObject stepObject = Instantiate(wounded ? step_red : step_green, parent);
            stepObject.transform.position = GeomUtils.HeightRaycast(position);
            // The rotation is in degrees around the world up axis.
            stepObject.transform.rotation = Quaternion.AngleAxis(rotation, Vector3.up);
            Step step = new Step();
            step.sprite = stepObject.GetComponentInChildren<SpriteRenderer>();
            step.position = position;
            step.sprite.flipX = flip;
            // A wounded step lasts four seconds scaled by the stepWounded.duration modifier, so 6
            // s with a modifier of 1.5; other steps last 2.5 s.
            step.time = wounded ? 4f * player.GetModifier("stepWounded.duration") : 2.5f;
            steps.Add(step);
        }

        /// <summary>
        /// Returns the nearest step not yet handed out if it lies within limit, and marks it so the
        /// next call yields another. With steps at distances 2 and 5 and a limit of 4, the first
        /// call returns the near step and the second returns Point.Empty. A step that is too far
        /// stays unmarked.
        /// </summary>
        public Point NearestStep(Point position, float limit)
        {
            Step step = steps.Where(s => !s.ignore).OrderBy(s => s.position.Distance(position)).FirstOrDefault();
            if (step == null || step.position.Distance(position) > limit)
                return Point.Empty;
            step.ignore = true;
            return step.position;
        }

        public void CheckVisibility(PlayerObject player)
        {
            steps.ForEach(step => step.sprite.SetActiveSafe(GeomUtils.IsTargetVisible(player, step, player.data.visionDistance)));
        }

        public void Clear()
        {
            steps.ForEach(step => Destroy(step.sprite.gameObject));
            steps.Clear();
        }

        void FixedUpdate()
        {
            // Iterates over a copy because expired steps are removed from the list inside the
            // loop; within FixedUpdate, Time.deltaTime gives the fixed step length.
            steps.ToList().ForEach(step =>
            {
                step.Tick(Time.deltaTime);
                if (step.time > 0f)
                    return;
                steps.Remove(step);
                Destroy(step.sprite.gameObject);
            });
        }
    }

    class Step : IMapObject
    {
        public SpriteRenderer sprite;
        public Point position;
        public bool ignore;
        public float time;
        private bool animate;
        private string uniqueID;

        public void Tick(float delta)
        {
            time -= delta;
            // The tween starts once, when 0.5 s or less remain, and the animate flag stops later
            // ticks from restarting it.
            if (time > 0.5f || animate) return;
            animate = true;
            TweenScale.Begin(sprite.gameObject, 0.5f, Vector3.zero);
            TweenAlpha.Begin(sprite.gameObject, 0.5f, 0f);
        }

        public string GetUniqueID()
        {
            // Cached on first use so this step keeps the same id afterwards.
            if (uniqueID == null) uniqueID = GetHashCode().ToString();
            return uniqueID;
        }

        public Point GetPosition()
        {
            return position;
        }

        public Point GetPosition(PlayerObject player)
        {
            return position;
        }

        public float GetState()
        {
            return 0f;
        }

        public float Distance(IMapObject target)
        {
            return position.Distance(target.GetPosition());
        }

        public Transform GetCenter()
        {
            return sprite.transform;
        }
    }
}
